// Stand-in for SharePoint's feature receiver types (Microsoft.SharePoint and Microsoft.SharePoint.Administration):
// the host hands a receiver the feature's parent and the path of its element manifest.
using System.Globalization;
using System.Collections.Generic;
using System.Xml;
using Microsoft.SharePoint.Administration;

namespace Microsoft.SharePoint
{
    public class SPFeatureReceiver
    {
        public virtual void FeatureActivated(SPFeatureReceiverProperties properties)
        {
        }

        public virtual void FeatureDeactivating(SPFeatureReceiverProperties properties)
        {
        }

        public virtual void FeatureInstalled(SPFeatureReceiverProperties properties)
        {
        }

        public virtual void FeatureUninstalling(SPFeatureReceiverProperties properties)
        {
        }
    }

    public class SPFeatureReceiverProperties
    {
        public SPFeatureReceiverProperties(object parent, string elementManifest)
        {
            Feature = new SPFeature(parent);
            Definition = new SPFeatureDefinition(elementManifest);
        }

        public SPFeature Feature { get; private set; }

        public SPFeatureDefinition Definition { get; private set; }
    }

    public class SPFeature
    {
        internal SPFeature(object parent)
        {
            Parent = parent;
        }

        public object Parent { get; private set; }
    }

    public class SPFeatureDefinition
    {
        readonly string elementManifest;

        internal SPFeatureDefinition(string elementManifest)
        {
            this.elementManifest = elementManifest;
        }

        /// <summary>
        /// Reads only the one manifest path given at construction and ignores the culture, where
        /// SharePoint collects the elements of every manifest in the feature definition.
        /// </summary>
        public SPElementDefinitionCollection GetElementDefinitions(CultureInfo culture)
        {
            XmlDocument manifest = new XmlDocument();
            using (XmlReader reader = XmlReader.Create(elementManifest, new XmlReaderSettings { IgnoreComments = true, IgnoreWhitespace = true }))
            {
                manifest.Load(reader);
            }
            SPElementDefinitionCollection definitions = new SPElementDefinitionCollection();
            foreach (XmlElement element in manifest.DocumentElement.ChildNodes)
            {
                definitions.Add(new SPElementDefinition(element));
            }
            return definitions;
        }
    }
}

namespace Microsoft.SharePoint.Administration
{
    public class SPElementDefinitionCollection : List<SPElementDefinition>
    {
    }

    public class SPElementDefinition
    {
        internal SPElementDefinition(XmlNode xmlDefinition)
        {
            XmlDefinition = xmlDefinition;
        }

        public XmlNode XmlDefinition { get; private set; }
    }
}

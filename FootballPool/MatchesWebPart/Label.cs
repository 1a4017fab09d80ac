/*
 * Holds one key and its value as two public string fields.
 */
using System.Xml.Serialization;

namespace Welsano.FootballPool.MatchesWebPart
{
    public class Label
    {
      public string Key;
        public string Value;

    }
}

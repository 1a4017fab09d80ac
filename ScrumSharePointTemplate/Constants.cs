/*
 * Shared string values for the task board: the titles of lists looked up by name, the folder
 * prefix that image file names are joined to, and the HTML footer markup added beneath the board's
 * toolbar.
 */
namespace Welsano.ScrumSharePointTemplate
{
    public static class Constants
    {
        public static string SprintBacklog = "Sprint Backlog";
        public static string ScrumTaskBoardColumns = "Scrum Task Board Columns";
        public static string ScrumBurndownChart = "Scrum Burndown Chart";
        public static string ImagesPath = "/_layouts/IMAGES/ScrumSharePointTemplate/";
        public static string signature = "<hr style=\"height: 1px; width: 100%; color: Gray\" /> <div style=\"width: 100%; text-align: right\"><font style='font-size: 9px;font-family: ariel;color:gray'>Scrum SharePoint Template by <a style='font-size: 9px;font-family: ariel;color:gray' href=\"http://template-author.example\" target=\"_blank\"> Sample Author</a></font></div>";
       
    }
}

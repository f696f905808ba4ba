/*
 * Holds an action's fixed description. UID, title and long text are set once by the constructor
 * and returned as given, while Description always comes from the plugin's resource string,
 * whatever was passed in.
 */
using Solrovan.Plugins.IssueCreator.Properties;
using Solrovan.Actions;

namespace Solrovan.Plugins.IssueCreator.Extenders
{
   internal sealed class ActDescr : IActionDescription
   {
      private readonly string _uid;
      private readonly string _title;
      private readonly string _longText;
      #region IUnique Members

      public string UID
      {
         get { return _uid; }
      }

      #endregion

      #region Title
      public string Title
      {
         get { return _title; }
      }
         #endregion

      #region IDescription Members

      /// <summary>
      /// This is the same for every instance; the long text given to the constructor is exposed
      /// only through LongText.
      /// </summary>
      public string Description
      {
         get { return Resources.ActionDescription; }
      }

      #endregion

      public string LongText
      {
         get { return _longText; }
      }

      public ActDescr(string uid, string title, string long_text)
      {
         _uid = uid;
         _title = title;
         _longText = long_text;
      }
   }
}

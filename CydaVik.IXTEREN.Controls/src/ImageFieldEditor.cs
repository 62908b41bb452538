/*
 * Field settings editor that copies an ImageField's Template and LongDescReader between its two
 * text boxes and the field. Fields of any other type are ignored in both directions.
 */
using System.Xml.XPath;
using System.Web.UI;
using System.Web.UI.WebControls;
using Microsoft.SharePoint;
using Microsoft.SharePoint.Publishing;
using Microsoft.SharePoint.Publishing.WebControls;
using Microsoft.SharePoint.WebControls;
using Microsoft.SharePoint.Utilities;

namespace CydaVik.IXTEREN.Controls
{
    public class ImageFieldEditor : UserControl, IFieldEditor
    {
        protected TextBox Template;
        protected TextBox LongDescReader;

        /// <summary>
        /// Places this editor in its own section of the field settings page.
        /// </summary>
        public bool DisplayAsNewSection 
        {
            get { return true;}
        }
        
        #region IFieldEditor Members

        public void InitializeWithField(SPField field)
        {
            // Filling only on first load keeps the user's posted edits from being overwritten by
            // the stored values.
            if (!IsPostBack)
            {
                ImageField imageField = field as ImageField;

                if (imageField != null)
                {
                    Template.Text = imageField.Template;
                    LongDescReader.Text = imageField.LongDescReader;
                }
            }
        }

        public void OnSaveChange(SPField field, bool isNew)
        {
            ImageField imageField = field as ImageField;

            if (imageField != null)
            {
                // Texts are saved as entered, including empty ones.
                imageField.Template = Template.Text;
                imageField.LongDescReader = LongDescReader.Text;
            }
        }

        #endregion
    }
}

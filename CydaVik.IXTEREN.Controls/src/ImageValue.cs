/*
 * Holds an image field value as four strings and converts it to and from the ";#"-joined text
 * stored on the list item. The order is image URL, alt text, long-description query string, link
 * URL.
 */
using System;

namespace CydaVik.IXTEREN.Controls
{
    public class ImageValue
    {
        private string imageUrl;
        private string altText;
        private string longDesc;
        private string linkUrl;

        public ImageValue()
        {
        }

        public ImageValue(string value)
        {

            string[] result = (value + "").Split(new string[] {";#"}, StringSplitOptions.None);
            // Fewer than four parts leaves every field null, and parts past the fourth are
            // ignored. So "a.png;#Alt;#;#/l" gives an empty long description and the link "/l".
            if (result.Length >= 4)
            {
                imageUrl = result[0];
                altText = result[1];
                longDesc = result[2];
                linkUrl = result[3];
            }
        }

        public override string ToString()
        {
            // Null fields are written as empty text, so they read back as "" rather than null.
            return imageUrl + ";#" + altText + ";#" + longDesc + ";#" + linkUrl;
        }


        public string ImageUrl
        {
            get { return this.imageUrl; }
            set { this.imageUrl = value; }
        }

        public string AltText
        {
            get { return this.altText; }
            set { this.altText = value; }
        }

        public string LongDescQS
        {
            get { return this.longDesc; }
            set { this.longDesc = value; }
        }

        public string LinkUrl
        {
            get { return this.linkUrl; }
            set { this.linkUrl = value; }
        }
    }
}

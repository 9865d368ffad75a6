/*
 * Information item with a local string Id plus an int CloudInformationId, display text, image URLs
 * for desktop and mobile, start and end dates, update and sync dates, a target platform and a
 * closable flag. CardInformation and MessageWindowInformation extend it with embedded image data.
 */
using System;

namespace Kingdee.BOS.BusinessEntity.InformationCenter
{
    public class Information
    {
        public string Id { get; set; }

        public int CloudInformationId { get; set; }

        public int Status { get; set; }

        /// <summary>
        /// IsTop is a single char, not a bool, so callers compare it against a character.
        /// </summary>
        public Char IsTop { get; set; }

        public int Category { get; set; }

        public string Title { get; set; }

        public string Content { get; set; }

        public string ImageUrl { get; set; }

        public string ImageMobileUrl { get; set; }

        public string PathSelected { get; set; }

        public string LinkUrl { get; set; }

        public string ProductVersions { get; set; }

        public int RecipientId { get; set; }

        public DateTime StartDate { get; set; }

        public DateTime EndDate { get; set; }

        public DateTime UpdateDate { get; set; }

        public DateTime SychroDate { get; set; }

        public Platform Platform { get; set; }

        public string MoreLinkUrl { get; set; }

        public Boolean Closable { get; set; }
    }


    /// <summary>
    /// Adds base64 image strings for desktop and mobile next to the inherited URLs.
    /// </summary>
    public class CardInformation : Information
    {
        public string Base64Image { get; set; }

        public string Base64ImageMobile { get; set; }
    }
}

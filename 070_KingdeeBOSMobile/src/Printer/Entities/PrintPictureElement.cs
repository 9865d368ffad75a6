using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;

namespace Kingdee.BOS.Mobile.Printer.Entities
{
    /// <summary>
    /// 图片实体
    /// </summary>
    public class PrintPictureElement : PrintElementBase
    {
        /// <summary>
        /// 图片类型打印
        /// </summary>
        /// <param name="imagePath">图片文件路径</param>
        public PrintPictureElement(string imagePath)
        {
            // The Bitmap constructor throws if the file cannot be read as an image.
            Bitmap image = new Bitmap(imagePath);
            if (image != null)
            {
                //图片转码
                Byte[] imgByte = BitmapToBytes(image);
                //Base64编码
                this.Value = Convert.ToBase64String(imgByte);
            }
        }

        /// <summary>
        /// 图片类型打印
        /// </summary>
        /// <param name="image">Bitmap图片</param>
        public PrintPictureElement(Bitmap image)
        {
            if (image != null)
            {
                //图片转码
                Byte[] imgByte = BitmapToBytes(image);
                //Base64编码
                this.Value = Convert.ToBase64String(imgByte);
            }
        }

        /// <summary>
        /// bitmap转二进制数组
        /// </summary>
        /// <param name="Bitmap">图片对象</param>
        /// <returns></returns>
        private byte[] BitmapToBytes(Bitmap Bitmap)
        {
            MemoryStream ms = null;
            try
            {
                ms = new MemoryStream();
                // Saving in RawFormat keeps the image's original encoding instead of converting
                // it. A bitmap made in memory has no such encoding and is saved as PNG.
                ImageFormat format = Bitmap.RawFormat.Guid == ImageFormat.MemoryBmp.Guid ? ImageFormat.Png : Bitmap.RawFormat;
                Bitmap.Save(ms, format);
                byte[] byteImage = new Byte[ms.Length];
                byteImage = ms.ToArray();
                return byteImage;
            }
            catch (ArgumentNullException ex)
            {

                throw ex;
            }
            finally
            {
                ms.Close();
            }

        }


        public override string Name
        {
            // "pic" is the type tag. Value holds the Base64 text of the image bytes.
            get { return "pic"; }
        }



    }
}

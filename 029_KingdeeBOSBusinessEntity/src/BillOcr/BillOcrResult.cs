/*
 * Holds one OCR result: the list of recognised cells, the image bytes, a ModId, and the id and
 * file name of the template. Each value sits in a private field behind a plain get/set property.
 */
using System;
using System.Collections.Generic;

namespace Kingdee.BOS.BusinessEntity.BillOcr
{
    [Serializable]
    public class BillOcrResult
    {

        private List<OcrCell> _ocrResult;
        private byte[] _image;
        private int _modId;
        private long _templateId;
        private string _templateFileName;

        public BillOcrResult()
        {
            // The cell list starts empty, not null, so callers can add cells at once; the setter
            // can still replace it with null.
            _ocrResult = new List<OcrCell>();

        }

        public List<OcrCell> OcrResult 
        {
            get { return _ocrResult; }
            set { _ocrResult = value; }
        }
        public byte[] Image
        {
            get { return _image; }
            set { _image = value; }
        }

        public int ModId
        {
            get { return _modId; }
            set { _modId = value; }
        }

        public long TemplateId
        {
            get { return _templateId; }
            set { _templateId = value; }
        }
        public string TemplateFileName
        {
            get { return _templateFileName; }
            set { _templateFileName = value; }
        }


    }
}

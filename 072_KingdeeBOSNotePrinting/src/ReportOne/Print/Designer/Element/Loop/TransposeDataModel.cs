/*
 * Holds the settings for transposing a loop area: the fields to transpose, a flag for excluding
 * zeros and a data source name. LoopArea creates it on demand and reads its fields when reporting
 * bindings.
 */
using Kingdee.BOS.NotePrinting.ReportOne.Common.Data;

namespace Kingdee.BOS.NotePrinting.ReportOne.Print.Designer.Element.Loop {
    public class TransposeDataModel {
        private string _ds;
        private Field[] _transposeFields;
        private bool _exceptZero;

        /// <summary>
        /// True only for a non-empty field array; null entries inside the array still count toward
        /// the length.
        /// </summary>
        public bool isValid() {
            if(_transposeFields!=null && _transposeFields.Length> 0)
            {
                return true;
            }
            return false;
        }

        public Field[] getTransposeFields() {
            return _transposeFields;
        }

        public void setTransposeFields(Field[] fields) {
            _transposeFields = fields;
        }

        public bool isExceptZero() {
            return _exceptZero;
        }

        public void setExceptZero(bool isExceptZero) {
            _exceptZero = isExceptZero;
        }

        /// <summary>
        /// Copies the field array into a new array of the same Field references and copies the zero
        /// flag. The data source name set through setDs is not carried over, so the clone's name
        /// starts as null.
        /// </summary>
        public TransposeDataModel cloneMe() {
            TransposeDataModel model = new TransposeDataModel();
            if (_transposeFields != null) {
                Field[] fields = new Field[_transposeFields.Length];
                for (int i = 0; i < fields.Length; i++) {
                    fields[i] = _transposeFields[i];
                }
                model.setTransposeFields(fields);
            }
            model.setExceptZero(_exceptZero);
            return model;
        }

        public void setDs(string ds) {
            _ds = ds;
        }

        public string getDs() {
            return _ds;
        }
    }
}

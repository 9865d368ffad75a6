/*
 * Holds a formula with its name and description, and exposes the formula prefixed with an equals
 * sign. Every other accessor is private, so values can only be set from inside this class.
 */
namespace Kingdee.BOS.NotePrinting.ReportOne.Print.Designer.GUI.FormulaTree
{
    /// <summary />
    public class FormulaInfo
    {
        /// <summary />
        private string _formula;

        /// <summary />
        private string _name;

        /// <summary />
        private string _description;

        /// <summary />
        public string getFormulaWithMark()
        {
            // For a formula "SUM(A1)" this returns "=SUM(A1)". A null formula yields just "=",
            // because concatenating null adds nothing.
            return "=" + _formula;
        }

        /// <summary />        
        private string getFormula()
        {
            return this._formula;
        }

        /// <summary />
        private void setFormula(string formula)
        {
            this._formula = formula;
        }

        /// <summary />
        private string getName()
        {
            return this._name;
        }

        /// <summary />
        private void setName(string name)
        {
            this._name = name;
        }

        /// <summary />
        private string getDescription()
        {
            return this._description;
        }

        /// <summary />
        private void setDescription(string desc)
        {
            this._description = desc;
        }
    }
}

/*
 * Checks the runtime variable collection a process works with. Start builds three typed variables
 * with defaults and wraps them in a VariableInstanceCollection. The tests then read, set, store,
 * restore and extend that collection by name. Every name lookup here succeeds whatever the letter
 * case. An unknown name fails softly through TrySetValue, which returns false, but throws
 * IBPMException through the indexer.
 */
using System;
using Kingdee.BOS.IBPM.Model;
using Kingdee.BOS.IBPM.Model.Element;
using Kingdee.BOS.IBPM.Model.Runtime;
using Xunit;

namespace Enterprise.Tests
{
    public class P037_IBPMModelTests
    {
        /// <summary>A process's variables: a number with default 3, a text with default "draft", a flag with no default.</summary>
        private static VariableInstanceCollection Start()
        {
            NumberVariable amount = new NumberVariable { Name = "Amount" };
            amount.SetDefaultValue(3m);
            TextVariable state = new TextVariable { Name = "State" };
            state.SetDefaultValue("draft");
            BooleanVariable approved = new BooleanVariable { Name = "Approved" };
            // A null default is kept as it is: the Approved check below reads null back, not
            // false.
            approved.SetDefaultValue(null);
            return new VariableInstanceCollection(new Variable[] { amount, state, approved });
        }

        [Fact]
        public void ProcessVariablesStartFromTheirDefaultsAndTakeValuesByName()
        {
            VariableInstanceCollection vars = Start();
            object value;
            // The lookup ignores case, so "amount" finds the variable declared as "Amount".
            Assert.True(vars.TryGetValue("amount", out value));
            Assert.Equal(3m, value);
            Assert.Equal("draft", vars["STATE"].Value);
            Assert.True(vars.TryGetValue("Approved", out value));
            Assert.Null(value);

            // TrySetValue replaces the null default with true; the false result on the next line
            // shows it creates nothing for a name that was never declared.
            Assert.True(vars.TrySetValue("approved", true));
            Assert.False(vars.TrySetValue("Missing", 1));
            Assert.Equal(true, vars["Approved"].Value);
            Assert.Throws<IBPMException>(() => vars["Missing"]);
        }

        [Fact]
        public void StoredVariablesComeBackWithTheirValues()
        {
            VariableInstanceCollection vars = Start();
            vars.TrySetValue("State", "approved");
            // GetCollenctionStr turns the collection into a string and GetCollection rebuilds it.
            // The round trip keeps all three variables and the value set just before, not the
            // default "draft".
            string stored = VariableInstanceForSer.GetCollenctionStr(vars);

            VariableInstanceCollection back = VariableInstanceForSer.GetCollection(stored);
            Assert.Equal(3, back.Count);
            object value;
            Assert.True(back.TryGetValue("state", out value));
            Assert.Equal("approved", value);
            // The amount is read through Convert.ToDecimal, so the check does not depend on the
            // restored value keeping its decimal type.
            Assert.Equal(3m, Convert.ToDecimal(back["Amount"].Value));
            // An empty collection does not come back as an empty collection: rebuilding its stored
            // string gives null.
            Assert.Null(VariableInstanceForSer.GetCollection(VariableInstanceForSer.GetCollenctionStr(new VariableInstanceCollection())));
        }

        [Fact]
        public void AVariableAddedToTheProcessIsFoundByName()
        {
            VariableInstanceCollection vars = Start();
            TextVariable note = new TextVariable { Name = "Note" };
            note.SetDefaultValue("none");
            // Add takes a VariableInstance built from the definition. The new entry is then found
            // under any letter case, like those the constructor made.
            vars.Add(new VariableInstance(note));

            Assert.True(vars.TrySetValue("note", "urgent"));
            object value;
            Assert.True(vars.TryGetValue("Note", out value));
            Assert.Equal("urgent", value);
            Assert.Equal("urgent", vars["NOTE"].Value);
        }
    }
}

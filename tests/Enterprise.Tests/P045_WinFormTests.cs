using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Kingdee.BOS;
using Kingdee.BOS.JSON;
using Kingdee.BOS.WinForm;
using Kingdee.BOS.WinForm.Ctrl;
using Xunit;

namespace Enterprise.Tests
{
    /// <summary>045 Kingdee.BOS.WinForm: controls built from their layout config by the control factory (needs a display: run under xvfb-run).</summary>
    public class P045_WinFormTests
    {
        private static Control Build(string json)
        {
            KDControlFactory.RegisterDefaultControlType();
            return KDControlFactory.GetInstance().CreateControl(JSONObject.Parse(json));
        }

        [Fact]
        public void ControlsAreBuiltFromTheirLayoutConfig()
        {
            // A titled container: caption, margin and bounds come from the config.
            Control box = Build("{\"xtype\":\"kdcontainer\",\"id\":\"FBox\",\"title\":\"Base\",\"margin\":\"1,2,3,4\",\"x\":10,\"y\":20,\"width\":200,\"height\":80}");
            KDContainer container = Assert.IsType<KDContainer>(box);
            Assert.Equal("FBox", container.Name);
            Assert.Equal("Base", container.Text);
            Assert.Equal(new Padding(1, 2, 3, 4), container.Margin);
            Assert.Equal(new Rectangle(10, 20, 200, 80), container.Bounds);

            // The factory's rewrites: a text field with an edit button and a multi-select combo.
            Assert.IsType<KDButtonEdit>(Build("{\"xtype\":\"textfield\",\"id\":\"F1\",\"showEditButton\":true}"));
            Assert.IsType<KDMultiComboBox>(Build("{\"xtype\":\"kdcombo\",\"id\":\"F2\",\"isMulti\":true}"));

            // A split container names its panes after its id and takes position and orientation.
            KDSplitContainer split = Assert.IsType<KDSplitContainer>(Build("{\"xtype\":\"kdsplitcontainer\",\"id\":\"sp1\",\"splitposition\":120,\"orientstyle\":0,\"dock\":5}"));
            Assert.Equal("sp1~Panel1", split.Panel1.Name);
            Assert.Equal("sp1~Panel2", split.Panel2.Name);
            Assert.Equal(120, split.SplitterPosition);
            Assert.True(split.Horizontal);
            Assert.Equal(DockStyle.Fill, split.Dock);

            // An unregistered xtype still gives a placeholder control with the config's id.
            Control other = Build("{\"xtype\":\"nosuchctl\",\"id\":\"FX\",\"x\":1,\"y\":2,\"width\":30,\"height\":40}");
            Assert.IsType<KDOtherCtl>(other);
            Assert.Equal("FX", other.Name);
            Assert.Equal(new Rectangle(1, 2, 30, 40), other.Bounds);

            // A label or link button without a text key is built with an empty caption.
            Assert.Equal("", Build("{\"xtype\":\"kdlinkbutton\",\"id\":\"L1\"}").Text);
        }

        [Fact]
        public void BarLinksLandWhereAskedAndAreRemoved()
        {
            BOSBarManagerData data = new BOSBarManagerData();
            data.AddTopBar("Tb", "Tb", Enu_BarStyle.ToolBar);
            foreach (string name in new[] { "A", "B", "C" }) data.AddBarItem(name, name);
            data.AddBarItemLinks("Tb", -1, "A");        // an index out of range appends, also on an empty bar
            data.AddBarItemLinks("Tb", "A", true, "C"); // after A
            data.AddBarItemLinks("Tb", "C", false, "B"); // before C
            System.Func<string> links = () => string.Join(",", ((Vector)data.Items("Tb")["Items"]).Cast<Dictionary>().Select(d => d["Name"]));
            Assert.Equal("A,B,C", links());

            // Removing a link drops it from the bar and from the item's parents.
            data.RemoveBarItemLinks("Tb", "B");
            Assert.Equal("A,C", links());
            Assert.Empty((Vector)data.Items("B")["Parents"]);
        }

        [Fact]
        public void DefaultChecksAndLanguageValuesStay()
        {
            // A default-check rule matching a parent and its child leaves both checked.
            KDTreeListElement tree = new KDTreeListElement();
            var parent = tree.AppendNode(new object[] { "P" }, null);
            var child = tree.AppendNode(new object[] { "C" }, parent);
            tree.BuildTreeListWithMultiModel(null, isNodeChecked: n => true);
            Assert.Equal(CheckState.Checked, tree.GetCheckState(parent.Id));
            Assert.Equal(CheckState.Checked, tree.GetCheckState(child.Id));

            // A text value while the default locale is not among the languages is no crash.
            KDMultiLangBox box = new KDMultiLangBox(new List<LanguageInfo> { new LanguageInfo(1033, "en") }, 2052);
            box.EditValue = "x";
        }

        [Fact]
        public void ProgressDialogOpensWithProgressAboveHundred()
        {
            using (Form owner = new Form())
            {
                bool ran = false;
                KDWaitForm.ShowProgressForm(owner, new ProgressInfor { Progress = 150, MaxPrg = 200 }, () => ran = true);
                Assert.True(ran);
            }
        }
    }
}

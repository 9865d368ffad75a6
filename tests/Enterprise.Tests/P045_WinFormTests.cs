using System.Drawing;
using System.Windows.Forms;
using Kingdee.BOS.JSON;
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
        }
    }
}

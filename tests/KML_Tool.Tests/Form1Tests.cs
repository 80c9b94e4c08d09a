/*
 * Builds the main window without showing it and checks that its five buttons come in the order
 * they were added, along with the defaults the handlers read: exaggeration 1 within 1 to 3, start
 * date today, an empty end date and AirCheck version 2.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace KML_Tool.Tests {
    public class Form1Tests {
        [Fact]
        public void The_Main_Window_Has_A_Button_Per_Job_And_The_Settings_They_Read() {
            using(Form1 form = new Form1()) {
                Assert.Equal(new[] { "OpenAir -> KML", "OpenAir -> layered KML", "OpenAir -> AirCheck JavaScript", "SUA -> KML", "IGC -> KML" },
                    form.Controls.OfType<Button>().Select(b => b.Text));
                NumericUpDown exaggeration = (NumericUpDown)form.Controls["numericExaggeration"];
                Assert.Equal(new decimal[] { 1, 3, 1 }, new[] { exaggeration.Minimum, exaggeration.Maximum, exaggeration.Value });
                Assert.Equal(DateTime.Today.ToString("yyyyMMdd"), form.Controls["textStartDate"].Text);
                Assert.Equal("", form.Controls["textEndDate"].Text);
                Assert.Equal(2, ((NumericUpDown)form.Controls["numericVersion"]).Value);
            }
        }
    }
}

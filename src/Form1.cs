/*
 * Wires each button to one conversion: a handler asks for its files, builds a converter (OpenAir,
 * OpenAir_v2, SUA, or the static IGC writer), copies in the settings it reads from the form,
 * writes the output and reports the path in labelOutput. The two file dialogs are fields shared by
 * every handler, and after Choose_Files returns true a handler reads the chosen paths back from
 * openFileDialog.FileName and saveFileDialog.FileName.
 */
using System;
using System.IO;
using System.Windows.Forms;

namespace KML_Tool {
    /// <summary>
    /// Main window: one button per conversion, with the settings those conversions read.
    /// </summary>
    public partial class Form1 : Form {
        private const string OpenAirFilter = "OpenAir files (*.txt)|*.txt|All files (*.*)|*.*";
        private const string KmlFilter = "KML files (*.kml)|*.kml";

        public Form1() {
            InitializeComponent();
            // Prefills the start date with today in the yyyyMMdd form its label asks for; the end
            // date is left empty.
            textStartDate.Text = DateTime.Today.ToString("yyyyMMdd");
        }

        /// <summary>
        /// Asks for the input file, then for the output file. Returns false when either dialog is
        /// cancelled, so nothing is written.
        /// </summary>
        private bool Choose_Files(string inputFilter, string outputFilter) {
            openFileDialog.Filter = inputFilter;
            // Reset because the IGC handler turns multiselect on for this same dialog; left on, a
            // single-file job would let several files be picked yet read only the first through
            // FileName.
            openFileDialog.Multiselect = false;
            if(openFileDialog.ShowDialog() != DialogResult.OK) {
                return false;
            }
            saveFileDialog.Filter = outputFilter;
            // Proposes the input's name without its extension, so airspace.txt offers airspace as
            // the output name.
            saveFileDialog.FileName = Path.GetFileNameWithoutExtension(openFileDialog.FileName);
            return saveFileDialog.ShowDialog() == DialogResult.OK;
        }

        private void Show_Written(string file) {
            labelOutput.Text = "Written: " + file;
        }

        private void buttonOpenAirKml_Click(object sender, EventArgs e) {
            if(!Choose_Files(OpenAirFilter, KmlFilter)) {
                return;
            }
            OpenAir openAir = new OpenAir();
            openAir.Load_File(openFileDialog.FileName);
            // The control allows whole numbers from 1 to 3, so the cast gives exactly 1, 2 or 3.
            openAir.ElevationExaggeration = (int)numericExaggeration.Value;
            openAir.Write_KML_File(saveFileDialog.FileName);
            Show_Written(saveFileDialog.FileName);
        }

        private void buttonOpenAirLayers_Click(object sender, EventArgs e) {
            if(!Choose_Files(OpenAirFilter, KmlFilter)) {
                return;
            }
            OpenAir_v2 openAir = new OpenAir_v2();
            openAir.Load(openFileDialog.FileName);
            // Disposing the writer at the end of the using block flushes and closes the file
            // before the label reports it written.
            using(StreamWriter sw = new StreamWriter(saveFileDialog.FileName)) {
                openAir.Write_KML_To_File(sw);
            }
            Show_Written(saveFileDialog.FileName);
        }

        private void buttonAirCheck_Click(object sender, EventArgs e) {
            if(!Choose_Files(OpenAirFilter, "JavaScript files (*.js)|*.js")) {
                return;
            }
            string file = openFileDialog.FileName;
            // AirCheck reads the airspace ID and date from the file name, so it gets the name, not the path.
            OpenAir openAir = new OpenAir(File.ReadAllLines(file), Path.GetFileName(file), textStartDate.Text.Trim(), textEndDate.Text.Trim());
            openAir.ElevationExaggeration = (int)numericExaggeration.Value;
            // numericVersion limits the AirCheck output version to 1 or 2.
            openAir.Write_AirCheck_File(saveFileDialog.FileName, (int)numericVersion.Value);
            Show_Written(saveFileDialog.FileName);
        }

        private void buttonSuaKml_Click(object sender, EventArgs e) {
            if(!Choose_Files("SUA files (*.sua)|*.sua|All files (*.*)|*.*", KmlFilter)) {
                return;
            }
            SUA sua = new SUA();
            sua.Load_File(openFileDialog.FileName);
            sua.ElevationExaggeration = (int)numericExaggeration.Value;
            sua.Write_KML_File(saveFileDialog.FileName);
            Show_Written(saveFileDialog.FileName);
        }

        private void buttonIgcKml_Click(object sender, EventArgs e) {
            openFileDialog.Filter = "IGC files (*.igc)|*.igc|All files (*.*)|*.*";
            // Several logs may be picked here; they all go into one combined KML file, whose path
            // the writer returns.
            openFileDialog.Multiselect = true;
            if(openFileDialog.ShowDialog() != DialogResult.OK) {
                return;
            }
            // The combined file is written next to the first log.
            Show_Written(IGC.Write_KML_File(openFileDialog.FileNames));
        }
    }
}

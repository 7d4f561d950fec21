/*
 * Writes a finished OpenAPI 2 definition as JSON text, either straight to a configured folder or
 * to a file picked in a save dialog. Both paths take the text from the definition's GetJson and
 * overwrite any existing file.
 */
using Microsoft.Win32;
using System.Diagnostics;
using System.IO;
using WebServiceDesigner.Helpers;

namespace WebServiceDesigner.DataModels.OpenAPI
{
    class OpenAPI2Saver
    {
        #region Constants

        private const string DefaultOpenApiDefinitionFileName = "WebService.OpenAPI";

        private const string DefaultOpenApiDefinitionFileExtension = ".json";

        #endregion

        #region Properties

        public string SavePath { get; set; }

        public string FileName { get; set; }

        public string FileExtension { get; set; }

        #endregion

        #region Constructors

        public OpenAPI2Saver()
        {
            // With these defaults the file is named "WebService.OpenAPI.json" once FileName and
            // FileExtension are combined.
            this.FileName = DefaultOpenApiDefinitionFileName;
            this.FileExtension = DefaultOpenApiDefinitionFileExtension;
        }

        #endregion

        #region Method

        public void SaveOpenAPI2ToFileDirect(OpenAPI2Skeleton definition)
        {
            // SavePath must be set before this call, since Path.Combine throws
            // ArgumentNullException for null; the file name is FileName plus FileExtension.
            File.WriteAllText(Path.Combine(SavePath, FileName + FileExtension), definition.GetJson());
        }

        /// <summary>
        /// Saves the OpenAPI 2 definition to a file selected with a SaveFileDialog.
        /// </summary>
        /// <param name="definition">Definition to save.</param>
        [DebuggerStepThrough]
        public void SaveOpenAPI2ToFile(OpenAPI2Skeleton definition)
        {
            var saveFileDialog = new SaveFileDialog()
            {
                FileName = FileName,
                DefaultExt = FileExtension,
                Filter = "JSON (.json)|*.json|YAML(.yaml)|*.yaml|All(*.*)|*"
            };
            // ShowDialog returns a nullable bool, and only an explicit true (a confirmed choice)
            // writes the file, so cancelling or closing the dialog does nothing.
            var result = saveFileDialog.ShowDialog();

            if (result == true)
            {
                var filename = saveFileDialog.FileName;
                // FileName then holds the full chosen path, so the next dialog opens with it
                // preselected.
                FileName = filename;
                File.WriteAllText(filename, definition.GetJson());
                MessageBoxHelper.Show("OpenAPI Definition saved to " + filename + ".");
            }
        }
        #endregion
    }
}

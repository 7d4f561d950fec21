/*
 * Holds five OpenAPI generation switches, each set through SetProperty inherited from InfoObject.
 * The constructor copies them from the application settings and then calls SetUnchanged. Clone
 * builds another instance the same way and then overwrites its values and HasChangesInternal with
 * this instance's.
 */
using WebServiceDesigner.DataModels;

namespace WebServiceDesigner.Core
{
    internal class OpenAPIOptions : InfoObject
    {
        /// <summary>
        /// All five flags start as false, and that value stays for any setting LoadSettings fails
        /// to read.
        /// </summary>
        private bool _useYaml = false;
        private bool _addDefaultApis = false;
        private bool _useVariableNamesAsTitles = false;
        private bool _addXmsSummaryProperty = false;
        private bool _addServiceApplicationParameterToWebServices = false;


        public bool UseYaml
        {
            get { return _useYaml; }
            set { SetProperty(value, ref _useYaml); }
        }
        public bool AddDefaultApis
        {
            get { return _addDefaultApis; }
            set { SetProperty(value, ref _addDefaultApis); }
        }

        public bool UseVariableNamesAsTitles
        {
            get { return _useVariableNamesAsTitles; }
            set { SetProperty(value, ref _useVariableNamesAsTitles); }
        }

        public bool AddXmsSummaryProperty
        {
            get { return _addXmsSummaryProperty; }
            set { SetProperty(value, ref _addXmsSummaryProperty); }
        }

        public bool AddServiceApplicationParameterToWebServices
        {
            get { return _addServiceApplicationParameterToWebServices; }
            set { SetProperty(value, ref _addServiceApplicationParameterToWebServices); }
        }



        public OpenAPIOptions()
        {
            LoadSettings();
            SetUnchanged();
        }

        public override object Clone()
        {
            // The new instance's constructor reads the settings first; the initializer then
            // replaces each of those values with this instance's.
            return new OpenAPIOptions()
            {
                UseYaml = UseYaml,
                AddDefaultApis = AddDefaultApis,

                UseVariableNamesAsTitles = UseVariableNamesAsTitles,
                AddXmsSummaryProperty = AddXmsSummaryProperty,
                HasChangesInternal = HasChangesInternal,
                AddServiceApplicationParameterToWebServices = AddServiceApplicationParameterToWebServices,
            };
        }

        /// <summary>
        /// Returns true for every combination of flags.
        /// </summary>
        public bool Validate()
        {
            return true;
        }

        public void LoadSettings()
        {
            // Reads the settings in order; if one read throws, the exception is swallowed, flags
            // read before it keep their new values and the rest keep their current ones.
            try
            {
                



                
                this.UseYaml = global::WebServiceDesigner.Properties.Settings.Default.ECSCoreOpenAPIUseYaml;
                this.AddDefaultApis = global::WebServiceDesigner.Properties.Settings.Default.ECSCoreOpenAPIAddDefaultApis;
                this.UseVariableNamesAsTitles = global::WebServiceDesigner.Properties.Settings.Default.ECSCoreOpenAPIUseVariableNamesAsTitles;
                this.AddXmsSummaryProperty = global::WebServiceDesigner.Properties.Settings.Default.ECSCoreOpenAPIAddXmsSummaryProperty;
                this.AddServiceApplicationParameterToWebServices = global::WebServiceDesigner.Properties.Settings.Default.ECSCoreOpenAPIAddServiceApplicationParameterToWebServices;
            }
            catch { }
        }
    }
}

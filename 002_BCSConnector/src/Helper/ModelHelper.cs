/*
 * Loads, exports and regenerates BCS models in the SharePoint catalog, reporting each step through
 * the shared ProgressDialog. Generate backs the current model up as XML, deletes it and builds the
 * new one from a ModelInfo. On any failure, including cancellation, it deletes whatever the
 * DataContext recorded as created and re-imports the backup. It also adds extension methods that
 * put named property values on metadata objects.
 */
using System;
using System.Text;
using System.Windows.Threading;

using Microsoft.SharePoint.BusinessData.Administration.Client;
using Microsoft.BusinessData.MetadataModel;
using Microsoft.BusinessData.Infrastructure;
using Microsoft.BusinessData;

using BCSConnector.Core;
using BCSConnector.Objects;
using BCSConnector.Resources;

namespace BCSConnector.Helper
{
    internal static class ModelHelper
    {
        /// <summary>
        /// Deletion failures are only logged as warnings, so saving goes on even if the old model
        /// cannot be removed; a null model is ignored.
        /// </summary>
        public static void Delete(Model model)
        {
            try
            {
                if (model != null)
                {
                    model.Delete();
                }
            }
            catch (Exception exc)
            {
                LogHelper.Warning("Could not delete existing model '{0}' during saving.\n\n{1}", model.Name, exc.ToString());
            }
        }

        /// <summary>
        /// Fetches the model by name from the connection's catalog and returns it through the out
        /// parameter. It also converts the model to a ModelInfo; errors are logged and rethrown.
        /// </summary>
        public static ModelInfo Load(SharePointConnection connection, string name, out Model model)
        {
            try
            {
                ProgressDialog.Current.ReportWithCancellationCheck("Loading newly generated model...");
                AdministrationMetadataCatalog catalog = connection.GetCatalog();
                model = catalog.GetModel(name);

                return ModelInfo.CreateFrom(model);
            }
            catch (Exception exc)
            {
                LogHelper.Error(exc);
                throw;
            }
        }

        public static ModelInfo Load(Model model)
        {
            try
            {
                return ModelInfo.CreateFrom(model);
            }
            catch (Exception exc)
            {
                LogHelper.Error(exc);
                throw;
            }
        }

        /// <summary>
        /// Steps run in a fixed order: validate both connections, back up, delete, generate. The
        /// backup must exist before the delete, because it is the only way back if generation
        /// fails.
        /// </summary>
        public static void Generate(SAPConnection sapConnection, SharePointConnection sharePointConnection, Model model, ModelInfo modelInfo, out Model modelReloaded)
        {
            ProgressDialog.Current.ReportWithCancellationCheck("Connecting with SharePoint BCS catalog...");

            if (sapConnection == null || sapConnection.IsEmpty() || !sapConnection.Validate())
            {
                throw new OperationCanceledException(StringTable.SAPConnectionIsNotValid);
            }

            if (sharePointConnection == null || sharePointConnection.IsEmpty() || !sharePointConnection.Validate())
            {
                throw new OperationCanceledException(StringTable.SharePointConnectionIsNotValid);
            }

            if (modelInfo == null)
            {
                throw new OperationCanceledException("modelInfo");
            }
            
            // Stays null on success; it is set only when the backup is re-imported after a
            // failure.
            modelReloaded = null;

            // The generated LOB system instance needs the SAP connection, so it is attached to the
            // ModelInfo before generation.
            modelInfo.LobSystem.Instance.SAPConnection = sapConnection;
            AdministrationMetadataCatalog catalog = sharePointConnection.GetCatalog();
            var context = new DataContext(catalog);
            // The context carries the catalog and connection into ModelInfo.Generate, which
            // records the objects it creates in the same context for the rollback below.
            context.Set(sharePointConnection);

            string xmlModelBackup = null;
            try
            {
                ProgressDialog.Current.ReportWithCancellationCheck("Backup current model...");
                // ExportToXml returns an empty string for a null model, and the restore step later
                // treats that as nothing to restore.
                xmlModelBackup = ModelHelper.ExportToXml(model);

                ProgressDialog.Current.ReportWithCancellationCheck("Deleting current model...");
                ModelHelper.Delete(model);

                ProgressDialog.Current.ReportWithCancellationCheck("Generating new model...");
                modelInfo.Generate(context);
            }
            catch (Exception exc)
            {
                // User cancellation is expected, so it is not logged as an error, but it still
                // triggers the same cleanup and restore.
                bool isCancelled = exc is ProgressDialogCancellationExcpetion;

                if (!isCancelled)
                {
                    LogHelper.Error(exc);
                }

                try
                {
                    Model newModel = null;
                    LobSystem newLobSystem = null;
                    if (isCancelled)
                    {
                        ProgressDialog.Current.Report("deleting newly created model parts");
                    }

                    // Removes the model and LOB system that generation had already registered in
                    // the context before failing. A failure here is only logged, so the restore
                    // still runs.
                    if ((context.TryGet<Model>(ref newModel)))
                    {
                        newModel.Delete();
                    }

                    if ((context.TryGet<LobSystem>(ref newLobSystem)))
                    {
                        newLobSystem.Delete();
                    }
                }
                catch (Exception delExc)
                {
                    LogHelper.Error(delExc);
                }

                OperationCanceledException exception = null;

                try
                {
                    if (!string.IsNullOrEmpty(xmlModelBackup))
                    {
                        string[] importErrors = null;

                        if (isCancelled)
                        {
                            ProgressDialog.Current.Report("restoring last model version");
                        }

                        // Uses the same package contents flags as ExportToXml, so the backup
                        // re-imports with its properties, localized names and permissions.
                        modelReloaded = catalog.ImportPackage(xmlModelBackup, out importErrors, Microsoft.SharePoint.BusinessData.Administration.Client.Parser.PackageContents.Model | Microsoft.SharePoint.BusinessData.Administration.Client.Parser.PackageContents.Properties | Microsoft.SharePoint.BusinessData.Administration.Client.Parser.PackageContents.LocalizedNames | Microsoft.SharePoint.BusinessData.Administration.Client.Parser.PackageContents.Permissions);
                        // Any import error counts as a failed restore: the reloaded model is
                        // dropped and the caller gets an exception holding the backup XML and the
                        // error text in Data.
                        if (importErrors != null && importErrors.Length > 0)
                        {
                            modelReloaded = null;
                            StringBuilder errorMessage = new StringBuilder();
                            foreach (string error in importErrors)
                            {
                                errorMessage.AppendLine(error);
                            }

                            LogHelper.Error(errorMessage.ToString());
                            exception = new OperationCanceledException("Model could not be saved and original model could not be restored", exc);
                            exception.Data.Add("XML", xmlModelBackup);
                            exception.Data.Add("ErrorMessage", errorMessage.ToString());
                        }
                    }
                }
                catch (Exception restoreExc)
                {
                    LogHelper.Error(restoreExc);
                    modelReloaded = null;
                    exception = new OperationCanceledException("Model could not be saved and original model could not be restored", exc);
                    exception.Data.Add("XML", xmlModelBackup);
                    exception.Data.Add("ErrorMessage", restoreExc.ToString());
                }

                if (exception != null)
                {
                    // Raised only when restoring failed; it wraps the original error as
                    // InnerException.
                    throw exception;
                }
                else
                {
                    // When restore succeeded or there was no backup, the original exception is
                    // rethrown with its stack intact.
                    throw;
                }
            }
        }

        public static string ExportToXml(Model model)
        {
            if (model == null)
            {
                return string.Empty;
            }
            return model.WriteXml(Microsoft.SharePoint.BusinessData.Administration.Client.Parser.PackageContents.Model | Microsoft.SharePoint.BusinessData.Administration.Client.Parser.PackageContents.Properties | Microsoft.SharePoint.BusinessData.Administration.Client.Parser.PackageContents.LocalizedNames | Microsoft.SharePoint.BusinessData.Administration.Client.Parser.PackageContents.Permissions);
        }

        public static void AddPropertyValue(this MetadataObject dataObject, string name, string value)
        {
            // Blank names or values are skipped silently instead of adding an empty property.
            if (dataObject == null || string.IsNullOrWhiteSpace(name) || string.IsNullOrWhiteSpace(value))
            {
                return;
            }

            dataObject.Properties.Add(name, value);
        }

        /// <summary>
        /// Unlike AddPropertyValue, this adds the named property with an empty string as its value.
        /// </summary>
        public static void AddPropertyEmptyValue(this MetadataObject dataObject, string name)
        {
            if (dataObject == null || string.IsNullOrWhiteSpace(name))
            {
                return;
            }

            dataObject.Properties.Add(name, string.Empty);
        }
    }
}

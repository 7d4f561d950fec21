/*
 * Loads and saves the option list as one string property of the local SharePoint farm object.
 * Reading returns an empty list when the property is missing, empty or not a string. Writing
 * stores the list's XML and calls the farm's Update while the chosen web temporarily allows unsafe
 * updates. Failures inside either operation are rethrown as SPException with the cause attached.
 */
using System;
using Microsoft.SharePoint;
using Microsoft.SharePoint.Administration;

namespace ERPConnectServices
{
    internal static class WebServiceOptionProvider
    {
        #region Constants

        /// <summary>
        /// Name of the farm property that holds the list's XML.
        /// </summary>
        private const string WebServiceOptionsKey = "WellanoSoftware_WebServiceDesigner_Options";

        #endregion

        #region Public Methods

        public static WebServiceOptionList GetOptionsFromSharePointFarm()
        {
            // GetSharePointFarmObject runs before the try block, so a missing farm surfaces with
            // its own message rather than the wrapped one.
            SPFarm farm = GetSharePointFarmObject();
            WebServiceOptionList options = null;

            try
            {
                if (farm != null && farm.Properties.ContainsKey(WebServiceOptionsKey))
                {
                    string optionsText = farm.Properties[WebServiceOptionsKey] as string;

                    if (!string.IsNullOrEmpty(optionsText))
                    {
                        // The list constructor ignores XML errors, so unreadable data yields an
                        // empty or partial list here instead of an exception.
                        options = new WebServiceOptionList(optionsText);
                    }
                }
            }
            catch (Exception error)
            {
                throw new SPException("Web service option list cannot be correctly processed.", error);
            }

            if (options == null) { options = new WebServiceOptionList(); }

            return options;
        }

        /// <summary>
        /// Relies on SPContext.Current, so it needs a SharePoint request context.
        /// </summary>
        public static void SetOptionsInSharePointFarm(WebServiceOptionList options)
        {
            SetOptionsInSharePointFarm(options, SPContext.Current.Web);
        }

        public static void SetOptionsInSharePointFarm(WebServiceOptionList options, SPWeb currentWeb)
        {
            if (options == null)
            {
                throw new ArgumentNullException("options");
            }

            SPFarm farm = GetSharePointFarmObject();

            try
            {
                if (farm.Properties.ContainsKey(WebServiceOptionsKey))
                {
                    farm.Properties[WebServiceOptionsKey] = options.ToXml();
                }
                else
                {
                    farm.Properties.Add(WebServiceOptionsKey, options.ToXml());
                }

                UpdateSharePointFarmObject(farm, currentWeb);
            }
            catch (Exception error)
            {
                throw new SPException("Web service option list cannot be loaded or is not valid.", error);
            }
        }

        #endregion

        #region Helpers

        private static SPFarm GetSharePointFarmObject()
        {
            SPFarm farm = SPFarm.Local;

            if (farm == null)
            {
                throw new SPException("SharePoint farm object is not available");
            }

            return farm;
        }

        private static void UpdateSharePointFarmObject(SPFarm farm, SPWeb currentWeb)
        {
            if (farm == null)
            {
                throw new SPException("SharePoint farm object is not available");
            }

            // Falls back to the current request's web when none is passed.
            SPWeb web = currentWeb ?? SPContext.Current.Web;
            bool oldAllowUnsafeUpdates = web.AllowUnsafeUpdates;

            try
            {
                web.AllowUnsafeUpdates = true;
                // Exceptions from farm.Update are passed on, so a failed save is reported to
                // the caller.
                farm.Update();
            }
            finally
            {
                // The previous AllowUnsafeUpdates value is restored whether or not the update
                // succeeded.
                web.AllowUnsafeUpdates = oldAllowUnsafeUpdates;
            }
        }

        #endregion
    }
}

/*
 * Stores and loads the web service option list as one XML string in the property bag of the local
 * SharePoint farm under a fixed key. Reading falls back to an empty list when the property is
 * absent or empty, and wraps failures while reading in an SPException. Writing replaces or adds
 * the property, then saves the farm while the given web, or the current context's web, temporarily
 * allows unsafe updates.
 */
using System;
using Microsoft.SharePoint;
using Microsoft.SharePoint.Administration;

namespace ERPConnectServices
{
    internal static class WebServiceOptionProvider
    {
        private const string WebServiceOptionsKey = "WellanoSoftware_WebServiceDesigner_Options";


        public static WebServiceOptionList GetOptionsFromSharePointFarm()
        {
            // A missing local farm throws here, before the try, so that SPException is not
            // wrapped.
            var farm = GetSharePointFarmObject();

            WebServiceOptionList optionList = null;
            try
            {
                if (farm != null && farm.Properties.ContainsKey(WebServiceOptionsKey))
                {
                    var options = farm.Properties[WebServiceOptionsKey] as string;
                    // A null, empty or non-string value leaves optionList null, which becomes an
                    // empty list below.
                    if (!string.IsNullOrEmpty(options))
                        optionList = new WebServiceOptionList(options);
                }
            }
            catch (Exception e)
            {
                throw new SPException("Web service option list cannot be correctly processed.", e);
            }

            if (optionList == null)
                optionList = new WebServiceOptionList();

            return optionList;
        }

        public static void SetOptionsInSharePointFarm(WebServiceOptionList options)
        {
            // Uses the web of the current SharePoint context, so a context must exist.
            SetOptionsInSharePointFarm(options, SPContext.Current.Web);
        }

        public static void SetOptionsInSharePointFarm(WebServiceOptionList options, SPWeb currentWeb)
        {
            if (options == null)
                throw new ArgumentNullException("options");

            var farm = GetSharePointFarmObject();

            try
            {
                // The whole list is written as one XML string, replacing any stored value.
                if (farm.Properties.ContainsKey(WebServiceOptionsKey))
                    farm.Properties[WebServiceOptionsKey] = options.ToXml();
                else // Ansonsten hier Hinzufügen
                    farm.Properties.Add(WebServiceOptionsKey, options.ToXml());
                UpdateSharePointFarmObject(farm, currentWeb);
            }
            catch (Exception e)
            {
                throw new SPException("Web service option list cannot be loaded or is not valid.", e);
            }
        }

        private static SPFarm GetSharePointFarmObject()
        {
            var farm = SPFarm.Local;
            if (farm == null)
                throw new SPException("SharePoint farm object is not available");
            return farm;
        }

        private static void UpdateSharePointFarmObject(SPFarm farm, SPWeb currentWeb)
        {
            if (farm == null)
                throw new SPException("SharePoint farm object is not available");

            var web = currentWeb == null ? SPContext.Current.Web : currentWeb;
            // The original flag is restored in finally, so the web leaves this method as it
            // entered even if the farm update throws.
            var oldAllowUnsafeUpdates = web.AllowUnsafeUpdates;
            try
            {
                web.AllowUnsafeUpdates = true;
                farm.Update();
            }
            finally
            {
                web.AllowUnsafeUpdates = oldAllowUnsafeUpdates;
            }
        }
    }
}

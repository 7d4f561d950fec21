using Microsoft.VisualStudio.Modeling;

namespace ERPConnectServices.Designer
{
    /// <summary>
    /// Visual Studio Integration: Extended Help Keyword class.
    /// Use this class to register additional Help keywords. 
    /// </summary>
    public class ECSHelpKeywordHelper : ECSHelpKeywordHelperBase
    {
        /// <summary>
        /// Holds the one shared helper; it is created on the first read of Instance.
        /// </summary>
        private static ECSHelpKeywordHelper helpKeywordHelper;

        /// <summary>
        /// Protected constructor
        /// </summary>
        protected ECSHelpKeywordHelper()
        {

        }

        /// <summary>
        /// Instance of the ECSHelpKeywordHelper
        /// </summary>
        public static ECSHelpKeywordHelper Instance
        {
            get
            {
                // Created on first access; every later read returns this same object.
                if (helpKeywordHelper == null)
                {
                    helpKeywordHelper = new ECSHelpKeywordHelper();
                }
                return helpKeywordHelper;
            }
        }
    }
}

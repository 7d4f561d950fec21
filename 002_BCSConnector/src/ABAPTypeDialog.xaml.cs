/*
 * Shows an editable copy of an input parameter's ABAP type in a window. The caller's object is
 * cloned, so edits made here do not change it, and OK only sets DialogResult to true.
 */
using BCSConnector.Controls;
using BCSConnector.Objects;
using System.Windows;

namespace BCSConnector
{
    /// <summary>
    /// Interaction logic for ABAPTypeDialog.xaml
    /// </summary>
    public partial class ABAPTypeDialog : Window
    {
        #region Constructors

        public ABAPTypeDialog()
        {
            this.InitializeComponent();
        }

        internal ABAPTypeDialog(InputParameterInfo inputParameter, bool isUnicode)
            : this()
        {
            InputParameterInfo inputParameterCopy = (InputParameterInfo)inputParameter.Clone();
            // When isUnicode is set and the length is positive, the length shown is halved with
            // integer division, so 20 becomes 10 and 21 also becomes 10.
            if (inputParameterCopy.ABAPType != null && inputParameterCopy.ABAPType.Length > 0 & isUnicode)
            {
                inputParameterCopy.ABAPType.Length = inputParameterCopy.ABAPType.Length / 2; ;
            }

            this.DataContext = inputParameterCopy;
        }

        #endregion

        #region Methods

        void OnOkButtonClick(object sender, RoutedEventArgs e)
        {
            this.DialogResult = true;
        }

        #endregion
    }
}

/*
 * A concrete clipboard command set. All of its Cut, Copy and Paste handling is inherited from
 * ECSClipboardCommandSetBase.
 */
using System;

namespace ERPConnectServices.Designer
{
    internal class ECSClipboardCommandSet : ECSClipboardCommandSetBase
    {
        public ECSClipboardCommandSet(IServiceProvider serviceProvider)
            : base(serviceProvider)
        {
        }
    }
}

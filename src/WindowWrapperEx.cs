using System;
using System.Windows.Forms;

namespace ObroRel
{
    // Owner window given by the host application as a window handle
    public class WindowWrapperEx : IWin32Window
    {
        /// <summary>
        /// Handle is set only here and cannot change afterwards.
        /// </summary>
        public WindowWrapperEx(IntPtr handle)
        {
            Handle = handle;
        }

        public IntPtr Handle { get; private set; }
    }
}

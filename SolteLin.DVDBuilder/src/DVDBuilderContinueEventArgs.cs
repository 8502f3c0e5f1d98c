/*
 * Carries the flag that OnContinue handlers set to stop a build. It defaults to true, so the build
 * keeps running unless some handler sets it false.
 */
using System;

namespace SolteLin.DVDBuilder
{
    public class DVDBuilderContinueEventArgs : EventArgs
    {
        internal DVDBuilderContinueEventArgs()
        {
            _continue = true;
        }

        internal DVDBuilderContinueEventArgs(bool _continue)
        {
            this._continue = _continue;
        }

        public bool Continue
        {
            get { return _continue; }
            set { _continue = value; }
        }
        private bool _continue;
    }
}

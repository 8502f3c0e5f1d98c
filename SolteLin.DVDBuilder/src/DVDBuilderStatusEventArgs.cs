/*
 * Carries a DVDBuilderStatus value from the native status callback to OnStatus handlers. The
 * internal constructor means only this library creates instances, and the setter affects nothing
 * but the instance itself.
 */
using System;

namespace SolteLin.DVDBuilder
{
    public class DVDBuilderStatusEventArgs : EventArgs
    {
        #region Constructors

        internal DVDBuilderStatusEventArgs (DVDBuilderStatus eStatus)
        {
            _status = eStatus;
        }

        #endregion

        #region Properties

        public DVDBuilderStatus Status
        {
            get { return _status; }
            set { _status = value; }
        }

        #endregion

        #region Private data members

        private DVDBuilderStatus _status;

        #endregion
    }
}

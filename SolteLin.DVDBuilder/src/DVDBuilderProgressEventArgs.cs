/*
 * Carries the progress value from the native progress callback to OnProgress handlers. The setter
 * changes only this instance, because the builder never reads it back.
 */
using System;

namespace SolteLin.DVDBuilder
{
    public class DVDBuilderProgressEventArgs : EventArgs
    {
        #region Constructors

        internal DVDBuilderProgressEventArgs (int iPercent)
        {
            _percent = iPercent;
        }

        #endregion

        #region Properties

        public int Percent
        {
            get { return _percent; }
            set { _percent = value; }
        }

        #endregion

        #region Private data members

        private int _percent;

        #endregion
    }
}

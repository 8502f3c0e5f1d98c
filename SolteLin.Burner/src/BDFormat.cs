/*
 * Declares the argument types for device events and an empty parameter class. Each event-args
 * class gets its values once, through an internal constructor. Public getters with internal
 * setters mean only this assembly fills them in. DeviceContinueEventArgs differs: its Continue
 * flag is public and writable, so a handler can change it.
 */
using System;

namespace SolteLin.Burner
{
    public class BDFormatParameters
    {
        public BDFormatParameters()
        {
        }

        internal IntPtr CreateNative()
        {
            return IntPtr.Zero;
        }
    }

    public class DeviceReadEventArgs : EventArgs
    {
        public Int32 StartLba { get; internal set; }
        public Int32 EndLba { get; internal set; }
        public Int32 CurrentLba { get; internal set; }
        public Int32 Blocks { get; internal set; }

        internal DeviceReadEventArgs(Int32 lStartLba, Int32 lEndLba, Int32 lCurrentLba, Int32 lBlocks)
        {
            this.StartLba = lStartLba;
            this.EndLba = lEndLba;
            this.CurrentLba = lCurrentLba;
            this.Blocks = lBlocks;
        }
    }

    public class DeviceContinueEventArgs : EventArgs
    {
        /// <summary>
        /// Starts true in the constructor, so an operation goes on unless a handler sets it to
        /// false.
        /// </summary>
        public bool Continue { get; set; }

        internal DeviceContinueEventArgs()
        {
            this.Continue = true;
        }
    }

    public class DeviceFormatEventArgs : EventArgs
    {
        public double Progress { get; internal set; }

        internal DeviceFormatEventArgs(double progress)
        {
            this.Progress = progress;
        }
    }

    public class DeviceEraseEventArgs : EventArgs
    {
        public double Progress { get; internal set; }

        internal DeviceEraseEventArgs(double dProgress)
        {
            Progress = dProgress;
        }
    }

    /// <summary>
    /// Lead-in and lead-out args share the same shape, and both store the two counts exactly as
    /// given.
    /// </summary>
    public class DeviceWriteLeadInEventArgs : EventArgs
    {
        public Int32 Blocks { get; internal set; }
        public Int32 AllBlocks { get; internal set; }

        internal DeviceWriteLeadInEventArgs(Int32 dwBlocks, Int32 dwAllBlocks)
        {
            this.Blocks = dwBlocks;
            this.AllBlocks = dwAllBlocks;
        }
    }

    public class DeviceWriteLeadOutEventArgs : EventArgs
    {
        public Int32 Blocks { get; internal set; }
        public Int32 AllBlocks { get; internal set; }

        internal DeviceWriteLeadOutEventArgs(Int32 dwBlocks, Int32 dwAllBlocks)
        {
            this.Blocks = dwBlocks;
            this.AllBlocks = dwAllBlocks;
        }
    }
}

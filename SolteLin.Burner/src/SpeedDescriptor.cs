using System;

namespace SolteLin.Burner
{
    /// <summary>
    /// A speed the device supports for the current medium.
    /// </summary>
    public class SpeedDescriptor
    {
        private int _transferRateKB;
        private double _transferRate1xKB;
        private RotationControlType _rotationControl;

        /// <summary>
        /// Transfer rate in KB/s.
        /// </summary>
        public int TransferRateKB
        {
            get { return _transferRateKB; }
        }

        /// <summary>
        /// Transfer rate of 1x for the medium in KB/s (see <see cref="Speed1xKB"/>).
        /// </summary>
        public double TransferRate1xKB
        {
            get { return _transferRate1xKB; }
        }

        /// <summary>
        /// Rotation control (CLV or CAV).
        /// </summary>
        public RotationControlType RotationControl
        {
            get { return _rotationControl; }
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="nativeSpeedDescriptor">Native SpeedDescriptor object</param>
        internal SpeedDescriptor(IntPtr nativeSpeedDescriptor)
        {
            CopyFromNative(nativeSpeedDescriptor);
        }

        /// <summary>
        /// The constructor ignores the result; for a zero handle both rates stay 0 and
        /// RotationControl keeps the enum's default value.
        /// </summary>
        private bool CopyFromNative(IntPtr nativeSpeedDescriptor)
        {
            if (IntPtr.Zero == nativeSpeedDescriptor)
                return false;

            _transferRateKB = NativeAPI.SpeedDescriptor_transferRateKB(nativeSpeedDescriptor);
            // Dividing TransferRateKB by this value gives the speed factor, e.g. 2000 over 500.0
            // gives 4.0.
            _transferRate1xKB = NativeAPI.SpeedDescriptor_transferRate1xKB(nativeSpeedDescriptor);
            _rotationControl = NativeAPI.SpeedDescriptor_rotationControl(nativeSpeedDescriptor);

            return true;
        }
    }
}

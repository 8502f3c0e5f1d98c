/*
 * Declares the shared numeric vocabulary of the burner library: error-code enums, status and mode
 * enums, flag sets for image and UDF options, and two byte-packed structs laid out for native
 * interop. The error enums take Success from GenericError and, except VideoDVDError, InternalError
 * too, so 0 and 2 mean the same in each. Each enum's own codes sit in a range with a distinct top
 * byte: 0x01 device, 0x07 video DVD, 0x08 engine, 0x09 copy, 0x0A archive, 0x0B layout. Several
 * enums keep obsolete aliases that share values with their replacements, so old names still
 * compile, with a warning, and compare equal.
 */
using System;

// ReSharper disable InconsistentNaming
namespace SolteLin.Burner
{
    /// <summary>
    /// Helper for generic errors returned by Device functions.
    /// </summary>
    public struct GenericError
    {
        /// <summary>
        /// These are C# constants, so each enum member set from them, and any code in another
        /// assembly that reads them, gets the number copied in at compile time; a change here only
        /// reaches code that is rebuilt.
        /// </summary>
        public const int Success      = 0;
        // ReSharper disable once UnusedMember.Global
        public const int SystemError  = 1;
        /// <summary>
        /// Value 1 belongs only to the obsolete EngineError.SystemError among the error enums that
        /// draw on these constants, so none of the others has a name for 1.
        /// </summary>
        public const int InternalError = 2;
    }

    /// <summary>
    /// Engine error codes.
    /// </summary>
    public enum EngineError
    {
        /// <summary>
        /// Start and End are members themselves and bound the engine range 0x08000000 through
        /// 0x08FFFFFF; Success and InternalError lie far below Start, so a Start..End test alone
        /// does not catch them.
        /// </summary>
        Start                        = 0x08000000,
        End                          = 0x08FFFFFF,
        Success                      = GenericError.Success,
        /// <summary>Replaced by ErrorFacility.System*</summary>
        [Obsolete("Replaced by ErrorFacility.SystemXyz")]
        SystemError                  = GenericError.SystemError,
        InternalError               = GenericError.InternalError,
        /// <summary>
        /// Evaluates to 0x08000001; any offset up to 0xFFFFFF keeps a code inside the engine range.
        /// </summary>
        NotInitialized               = Start + 1,
    }

    /// <summary>
    /// Device error codes.
    /// </summary>
    public enum DeviceError
    {
        /// <summary>
        /// DeviceError holds two kinds of value: Start plus an offset, from 0x01000001 upward, and
        /// the explicit codes after the blank line, all below 0x000C0000 and so below Start. A
        /// Start..End test matches only the first kind.
        /// </summary>
        Start                          = 0x01000000,
        End                            = 0x01FFFFFF,
        Success                        = GenericError.Success,
        InternalError                 = GenericError.InternalError,
        /// <summary>
        /// Offsets are not contiguous: Start + 3 and Start + 11 have no member, so 0x01000003 cast
        /// to DeviceError formats as a plain number.
        /// </summary>
        InvalidParameters              = Start + 1,
        InvalidDeviceHandle            = Start + 2,
        OSFeatureNotAvailable          = Start + 4,
        NotDVDRW                       = Start + 5,
        InvalidFormatType              = Start + 6,
        InvalidWriteMethod             = Start + 7,
        DVDWriteMethodNotSupported     = Start + 8,
        WriteSpeedsNotAvailable        = Start + 9,
        SingleOpenSession              = Start + 10,
        NoActiveSession                = Start + 12,
        InvalidQSubChannelCRC          = Start + 13,
        InvalidCDSession               = Start + 14,
        NotBDFormattable               = Start + 15,
        NotEnoughFormattableCapacity   = Start + 16,

	    /// <summary>
	    /// Each explicit code splits into three low bytes, e.g. 0x00023A01 into 0x02, 0x3A and
	    /// 0x01. Several members whose names end in 2 share the low two bytes with their partner
	    /// and differ only in the third, such as IncompatibleMedium 0x00023000 and
	    /// IncompatibleMedium2 0x00053000.
	    /// </summary>
	    IoProcessTerminated            = 0x000B0006,
        /// <summary>
        /// OperationInProgress2 does not share its low bytes with OperationInProgress (0x0016
        /// against 0x0407), so the two are unrelated values.
        /// </summary>
        OperationInProgress2           = 0x00050016,
        CleaningRequested              = 0x00040017,
        NoSeekComplete                 = 0x00030200,
        CauseNotReportable             = 0x00020400,
        InProcessOfBecomingReady       = 0x00020401,
        InitializingCmdRequired        = 0x00020402,
        ManualInterventionRequired     = 0x00020403,
        /// <summary>
        /// FormatInProgress2 and FormatInProgress share the low bytes 0x0404 and differ only in the
        /// third byte, 0x00 against 0x02, so a check on one does not match the other.
        /// </summary>
        FormatInProgress2              = 0x00000404,
        FormatInProgress               = 0x00020404,
        OperationInProgress            = 0x00020407,
        LongWriteInProgress            = 0x00020408,
        SelfTestInProgress             = 0x00020409,
        NotRespondToSelection          = 0x00040500,
        NoReferencePositionFound       = 0x00030600,
        CommunicationFailure           = 0x00040800,
        CommunicationTimeout           = 0x00040801,
        CommunicationParityError       = 0x00040802,
        CommunicationCrcError          = 0x00040803,
        TrackFollowingError            = 0x00040900,
        TrackingServoFailure           = 0x00040901,
        FocusServoFailure              = 0x00040902,
        SpindleServoFailure            = 0x00040903,
        HeadSelectFault                = 0x00040904,
        ErrorLogOverflow               = 0x00060A00,
        /// <summary>
        /// Warning through BackgroundMediumScanMediumError share the prefix 0x00010B and differ
        /// only in the lowest byte, 0x00 to 0x05.
        /// </summary>
        Warning                        = 0x00010B00,
        SpecifiedTemperatureExceeded   = 0x00010B01,
        EnclosureDegraded              = 0x00010B02,
        BackgroundSelfTestFailed       = 0x00010B03,
        BackgroundPreScanMediumError   = 0x00010B04,
        BackgroundMediumScanMediumError = 0x00010B05,
        WriteError                     = 0x00030C00,
        WriteErrorRecoveredWithAutoRealloc = 0x00010C01,
        WriteErrorAutoReallocFailed    = 0x00030C02,
        WriteErrorRecommendReassignment = 0x00030C03,
        WriteErrorRecoveryNeeded       = 0x00020C07,
        WriteErrorRecoveryNeeded2      = 0x00030C07,
        WriteErrorRecoveryFailed       = 0x00030C08,
        WriteErrorLossOfStreaming      = 0x00030C09,
        WriteErrorPaddingBlocksAdded   = 0x00030C0A,
        DefectsInErrorWindow           = 0x00020C0F,
        /// <summary>
        /// The read errors share 0x0003 and 0x11 in the upper bytes, except
        /// ReadErrorLossOfStreaming, whose third byte is 0x0B.
        /// </summary>
        UnrecoveredReadError           = 0x00031100,
        ReadRetriesExhausted           = 0x00031101,
        ErrorTooLongToCorrect          = 0x00031102,
        LEcUncorrectableError          = 0x00031105,
        CircUnrecoveredError           = 0x00031106,
        ErrorReadingUpceanNumber       = 0x0003110F,
        ErrorReadingIsrcNumber         = 0x00031110,
        ReadErrorLossOfStreaming       = 0x000B1111,
        RandomPositioningError         = 0x00031500,
        RandomPositioningError2        = 0x00041500,
        MechanicalPositioningError     = 0x00031501,
        MechanicalPositioningError2    = 0x00041501,
        PositioningErrorDetected       = 0x00031502,
        /// <summary>
        /// Masking a value with 0xFF0000 and comparing with 0x010000 selects the RecoveredData
        /// members together with the Warning group, WriteErrorRecoveredWithAutoRealloc,
        /// RoundedParameter, the FailurePrediction and ExhaustionFailurePrediction members,
        /// PowerCalibrationAreaAlmostFull and RmapmaAlmostFull, and no other member.
        /// </summary>
        RecoveredDataNoErrorCorrectionApplied = 0x00011700,
        RecoveredDataWithRetries       = 0x00011701,
        RecoveredDataPositiveHeadOffset = 0x00011702,
        RecoveredDataNegativeHeadOffset = 0x00011703,
        RecoveredDataRetriesCircApplied = 0x00011704,
        RecoveredDataPreviousSectorId  = 0x00011705,
        RecoveredDataWithoutEccRecommendReassignment = 0x00011707,
        RecoveredDataWithoutEccRecommendRewrite = 0x00011708,
        RecoveredDataWithoutEccDataRewritten = 0x00011709,
        RecoveredDataErrorCorrectionApplied = 0x00011800,
        RecoveredDataErrorCorrectionRetriesApplied = 0x00011801,
        RecoveredDataDataAutoReallocated = 0x00011802,
        RecoveredDataWithCirc          = 0x00011803,
        RecoveredDataWithLEc           = 0x00011804,
        RecoveredDataRecommendReassignment = 0x00011805,
        RecoveredDataRecommendRewrite  = 0x00011806,
        RecoveredDataWithLinking       = 0x00011808,
        ParameterListLength            = 0x00051A00,
        SynchronousDataTransferError   = 0x00041B00,
        MiscompareDuringVerifyOperation = 0x000A1D00,
        InvalidCommandOperationCode    = 0x00052000,
        LbaOutOfRange                  = 0x00052100,
        InvalidElementAddress          = 0x00052101,
        InvalidAddressForWrite         = 0x00052102,
        InvalidWriteCrossingLayerJump  = 0x00052103,
        IllegalFunction                = 0x00052200,
        InvalidFieldInCdb              = 0x00052400,
        NotSupported                   = 0x00052500,
        InvalidFieldInParameterList    = 0x00052600,
        ParameterNotSupported          = 0x00052601,
        ParameterValueInvalid          = 0x00052602,
        ThresholdParametersNotSupported = 0x00052603,
        InvalidReleaseOfPersistentReservation = 0x00052604,
        /// <summary>
        /// The third byte 0x07 occurs only in these seven members, so masking with 0xFFFF00 and
        /// comparing with 0x072700 matches exactly this write-protect group.
        /// </summary>
        WriteProtected                 = 0x00072700,
        HardwareWriteProtected         = 0x00072701,
        SoftwareWriteProtected         = 0x00072702,
        AssociatedWriteProtect         = 0x00072703,
        PersistentWriteProtect         = 0x00072704,
        PermanentWriteProtect          = 0x00072705,
        ConditionalWriteProtect        = 0x00072706, 
        MediumChanged                  = 0x00062800,
        ImportOrExportElementAccessed  = 0x00062801,
        FormatLayerMayHaveChanged      = 0x00062802,
        PowerOnReset                   = 0x00062900,
        PowerOnOccurred                = 0x00062901,
        BusResetOccurred               = 0x00062902,
        BusDeviceResetFunctionOccurred = 0x00062903,
        DeviceInternalReset            = 0x00062904,
        ParametersChanged              = 0x00062A00,
        ModeParametersChanged          = 0x00062A01,
        LogParametersChanged           = 0x00062A02,
        ReservationsPreempted          = 0x00062A03,
        CommandSequenceError           = 0x00052C00,
        CurrentProgramAreaIsNotEmpty   = 0x00052C03,
        CurrentProgramAreaIsEmpty      = 0x00052C04,
        InsufficientTimeForOperation   = 0x00062E00,
        CommandsClearedByAnotherInitiator = 0x00062F00,
        /// <summary>
        /// Most of these codes come in pairs with third byte 0x02 or 0x05 and the same low 16 bits;
        /// ApplicationCodeMismatch, CurrentSessionNotFixatedForAppend and MediumNotFormatted exist
        /// only with 0x05. A comparison on the low 16 bits alone would treat each pair as one.
        /// </summary>
        IncompatibleMedium             = 0x00023000,
        IncompatibleMedium2            = 0x00053000,
        CannotReadUnknownFormat        = 0x00023001,
        CannotReadUnknownFormat2       = 0x00053001,
        CannotReadIncompatibleFormat   = 0x00023002,
        CannotReadIncompatibleFormat2  = 0x00053002,
        CleaningCartridgeInstalled     = 0x00023003,
        CleaningCartridgeInstalled2    = 0x00053003,
        CannotWriteUnknownFormat       = 0x00023004,
        CannotWriteUnknownFormat2      = 0x00053004,
        CannotWriteIncompatibleFormat  = 0x00023005,
        CannotWriteIncompatibleFormat2 = 0x00053005,
        CannotFormatIncompatibleMedium = 0x00023006,
        CannotFormatIncompatibleMedium2 = 0x00053006,
        CleaningFailure                = 0x00023007,
        CleaningFailure2               = 0x00053007,
        ApplicationCodeMismatch        = 0x00053008,
        CurrentSessionNotFixatedForAppend = 0x00053009,
        MediumNotFormatted             = 0x00053010,
        CannotWriteUnsupportedMediumVersion = 0x00023011,
        CannotWriteUnsupportedMediumVersion2 = 0x00053011,
        MediumFormatCorrupted          = 0x00033100,
        FormatCommandFailed            = 0x00033101,
        ZonedFormattingFailedDueToSpareLinking = 0x00033102,
        NoDefectSpareLocationAvailable = 0x00033200,
        RoundedParameter               = 0x00013700,
        SavingParametersNotSupported   = 0x00053900,

        /// <summary>
        /// DiscLayoutError, DiscCopyError and DiscArchiveError also have MediumNotPresent members,
        /// at 0x0B000006, 0x09000003 and 0x0A000003. Converting between these enums therefore has
        /// to go by name or an explicit mapping, since a cast changes the meaning.
        /// </summary>
        MediumNotPresent               = 0x00023A00,
        MediumNotPresentTrayClosed     = 0x00023A01,
        MediumNotPresentTrayOpen       = 0x00023A02,
        MediumNotPresentLoadable       = 0x00023A03,
        MediumDestinationElementFull   = 0x00063B0D,
        MediumSourceElementEmpty       = 0x00063B0E,
        EndOfMediumReached             = 0x00063B0F,
        MediumMagazineNotAccessible    = 0x00063B11,
        MediumMagazineRemoved          = 0x00063B12,
        MediumMagazineInserted         = 0x00063B13,
        MediumMagazineLocked           = 0x00063B14,
        MediumMagazineUnlocked         = 0x00063B15,
        MechanicalPositioningOrChangerError = 0x00043B16,
        InvalidBitsInIdentifyMessage   = 0x00053D00,
        NotSelfConfigured              = 0x00023E00,
        LogicalUnitFailure             = 0x00043E01,
        TimeoutOnLogicalUnit           = 0x00043E02,
        TargetOperatingConditionsHaveChanged = 0x00063F00,
        MicrocodeHasBeenChanged        = 0x00063F01,
        ChangedOperatingDefinition     = 0x00063F02,
        InquiryDataHasChanged          = 0x00063F03,
        MessageError                   = 0x00054300,
        InternalTargetFailure          = 0x00044400,
        SelectOrReselectFailure        = 0x000B4500,
        UnsuccessfulSoftReset          = 0x00044600,
        ScsiParityError                = 0x00044700,
        InitiatorDetectedErrorMessageReceived = 0x000B4800,
        InvalidMessageError            = 0x000B4900,
        CommandPhaseError              = 0x00044A00,
        DataPhaseError                 = 0x00044B00,
        FailedSelfConfiguration        = 0x00044C00,
        OverlappedCommandsAttempted    = 0x000B4E00,

        EraseFailure                   = 0x00035100,
        EraseFailureIncompleteEraseOperationDetected = 0x00035101,
        MediaLoadOrEjectFailed         = 0x00045300,
        MediumRemovalPrevented         = 0x00055302,

        SystemResourceFailure          = 0x00055500,
        UnableToRecoverTableOfContents = 0x00035700,

        OperatorRequestOrStateChangeInput = 0x00065A00,
        OperatorMediumRemovalRequest   = 0x00065A01,
        OperatorSelectedWriteProtect   = 0x00065A02,
        OperatorSelectedWritePermit    = 0x00065A03,
        LogException                   = 0x00065B00,
        ThresholdConditionMet          = 0x00065B01,
        LogCounterAtMaximum            = 0x00065B02,
        LogListCodesExhausted          = 0x00065B03,
        FailurePredictionThresholdExceeded = 0x00015D00,
        FailurePredictionThresholdExceeded2 = 0x00015D01,
        FailurePredictionThresholdExceeded3 = 0x00015D02,
        ExhaustionFailurePredictionThresholdExceeded = 0x00015D03,
        /// <summary>
        /// Its lowest byte is 0xFF, the largest in the 0x00015Dxx group, so it sorts after the
        /// other FailurePrediction codes.
        /// </summary>
        FailurePredictionThresholdExceededFalse = 0x00015DFF,
        LowPowerConditionOn            = 0x00065E00,
        IdleConditionActivatedByTimer  = 0x00065E01,
        StandbyConditionActivatedByTimer = 0x00065E02,
        IdleConditionActivatedByCommand = 0x00065E03,
        StandbyConditionActivatedByCommand = 0x00065E04,

        EndOfUserAreaEncounteredOnThisTrack = 0x00056300,
        PacketDoesNotFitInAvailableSpace = 0x00056301,
        IllegalModeForThisTrack        = 0x00056400,
        InvalidPacketSize              = 0x00056401,

        VoltageFault                   = 0x00046500,

        /// <summary>
        /// The authentication group shares 0x00056F and numbers its members 0x00 through 0x07 in
        /// the lowest byte.
        /// </summary>
        AuthenticationFailure          = 0x00056F00,
        KeyNotPresent                  = 0x00056F01,
        KeyNotEstablished              = 0x00056F02,
        ReadWithoutAuthentication      = 0x00056F03,
        RegionCodeMismatch             = 0x00056F04,
        RegionRegionResetError         = 0x00056F05,
        InsufficientBlockCount         = 0x00056F06,
        ConflictInBindingNonceRecording = 0x00056F07,

        /// <summary>
        /// The 0x72 group mixes third bytes: the first three members use 0x03 and the rest 0x05, so
        /// grouping by the second byte alone spans both.
        /// </summary>
        SessionFixationError           = 0x00037200,
        SessionFixationErrorWritingLeadIn = 0x00037201,
        SessionFixationErrorWritingLeadOut = 0x00037202,
        SessionFixationErrorIncompleteTrackInSession = 0x00057203,
        RegionPartialReservedTrack     = 0x00057204,
        NoTrackReservations            = 0x00057205,
        RmzExtensionNotAllowed         = 0x00057206,
        NoMoreTestZoneExtensionsAreAllowed = 0x00057207,

        CdControlError                 = 0x00037300,
        PowerCalibrationAreaAlmostFull = 0x00017301,
        PowerCalibrationAreaFull       = 0x00037302,
        PowerCalibrationAreaError      = 0x00037303,
        ProgramMemoryAreaUpdateFailure = 0x00037304,
        ProgramMemoryAreaFull          = 0x00037305,
        RmapmaAlmostFull               = 0x00017306,

        /// <summary>
        /// CurrentPowerCalibrationAreaAlmostFull has third byte 0x03, unlike
        /// PowerCalibrationAreaAlmostFull at 0x00017301, so it falls outside the 0x01 mask group.
        /// </summary>
        CurrentPowerCalibrationAreaAlmostFull = 0x00037310,
        CurrentPowerCalibrationAreaFull = 0x00037311,
        RdzFull                        = 0x00057317,
    }

    /// <summary>
    /// Disc layout error codes.
    /// </summary>
    public enum DiscLayoutError
    {
        /// <summary>
        /// The layout range runs from 0x0B000000 to 0x0BFFFFFF, and its codes are contiguous from
        /// Start + 1 to Start + 9.
        /// </summary>
        Start                      = 0x0B000000,
        End                        = 0x0BFFFFFF,
        Success                    = GenericError.Success,
        InternalError              = GenericError.InternalError,
        InvalidParameters          = Start + 1,
        DeviceNotSet            = Start + 2,
        CommandSequence     = Start + 3,
        Interrupted           = Start + 4,
        IncompatibleMedia           = Start + 5,
        MediumNotPresent            = Start + 6,
        OutOfSpace = Start + 7,
        FooterPrepareError = Start + 8,
        FileReadError = Start + 9
    }

    /// <summary>
    /// Disc copy error codes.
    /// </summary>
    public enum DiscCopyError
    {
        /// <summary>
        /// Copy codes begin at Start + 3; 0x09000001 and 0x09000002 have no member.
        /// </summary>
        Start                      = 0x09000000,
        End                        = 0x09FFFFFF,
        Success                    = GenericError.Success,
        InternalError              = GenericError.InternalError,
           MediumNotPresent         = Start + 3,
        InvalidParameters          = Start + 4,
        IncompatibleMedia          = Start + 5,
        Interrupted                = Start + 6,
        DestinationDiscIsNotBlank = Start + 7,
        SourceDiscIsBlank = Start + 8,
        InvalidImage = Start + 9,
        SourceDiscIsCopyProtected = Start + 10,
        SourceDiscLastSessionOpen = Start + 11,
        DestinationAndSourceCoincide = Start + 12,
        ImageFormatUnknown = Start + 13,
        TrackSizeUnknown = Start + 14,
        InvalidLayout = Start + 15,
        InvalidReadAddress = Start + 16,
        InvalidLayer0Size = Start + 17,
        /// <summary>
        /// InsufficientSpace is Start + 18, i.e. 0x09000012, the highest copy code.
        /// </summary>
        InsufficientSpace = Start + 18
    }

    /// <summary>
    /// Disc copy status.
    /// </summary>
    public enum DiscCopyStatus
    {
        /// <summary>
        /// Values ascend from 0 to 3, so ReadingToc is also the default of an unset field.
        /// </summary>
        ReadingToc     = 0,
        ReadingData    = 1,
        WritingData    = 2,
        WritingLeadOut = 3
    }

    /// <summary>
    /// Disc archive error codes.
    /// </summary>
    public enum DiscArchiveError
    {
        /// <summary>
        /// The archive range starts at 0x0A000000, and its codes run contiguously from Start + 1 to
        /// Start + 8.
        /// </summary>
        Start                       = 0x0A000000,
        End                         = 0x0AFFFFFF,
        Success                     = GenericError.Success,
        InternalError               = GenericError.InternalError,
        InvalidParameters           = Start + 1,
        DeviceNotSet                = Start + 2,
        MediumNotPresent            = Start + 3,
        IncompatibleMedia           = Start + 4,
        CannotLoadImageLayout       = Start + 5,
        NoNextDisc                  = Start + 6,
        DiscFreeSpaceNotEnough      = Start + 7,
        FileMissing                 = Start + 8,
    }

    /// <summary>
    /// Video DVD error codes.
    /// </summary>
    public enum VideoDVDError
    {
        /// <summary>
        /// VideoDVDError is the only error enum with no InternalError member, so the generic value
        /// 2 cast to it has no name. Start + 4 has no member either.
        /// </summary>
        Start                       = 0x07000000,
        End                         = 0x07FFFFFF,
        Success                     = GenericError.Success,
        VideoTsIfoAccess = Start + 1,
        VideoTsIfoSize = Start + 2,
        VideoTsVobAccess = Start + 3,
        VtsIfoAccess = Start + 5,
        VtsIfoSize = Start + 6,
        VtsVobAccess = Start + 7,
        VtsVobSize = Start + 8,
        VtsIfoCorrupted = Start + 9,
        InvalidVTSSearchPointer = Start + 10,
        VtsVobNotFound = Start + 11,
        VtsVobNotExpected = Start + 12,
        VtsVobIfoIncorrectSize = Start + 13
    }

    /// <summary>
    /// Joliet, Iso9660 and Udf each hold one bit and are meant to be combined with |.
    /// </summary>
    [Flags]
    public enum ImageType
    {
        None = 0,
        Joliet = 1,
        Iso9660 = 2,
        Udf = 4,
        /// <summary>
        /// UdfIso is 4 | 2 = 6 and UdfJoliet is 4 | 1 = 5; Joliet | Iso9660 = 3 has no named member
        /// and formats as a combination of names.
        /// </summary>
        UdfIso = Udf | Iso9660,
        UdfJoliet = Udf | Joliet,
        /// <summary>
        /// The obsolete aliases repeat the values 0, 2, 4, 6 and 5. Since two names share each
        /// value, ToString may print either name, so code should compare values, not formatted
        /// text.
        /// </summary>
        [Obsolete("Replaced by ImageType.None")]
        Unknown = 0,
        [Obsolete("Replaced by ImageType.Iso9660")]
        ISO9660 = 2,
        [Obsolete("Replaced by ImageType.Udf")]
        UDF = 4,
        [Obsolete("Replaced by ImageType.UdfIso")]
        UDF_ISO = 6,
        [Obsolete("Replaced by ImageType.UdfJoliet")]
        UDF_Joliet = 5
    }

    /// <summary>
    /// Every bit here has the same value as in ImageConstraints, e.g. IsoIdLength_8_3 and
    /// IsoLength8p3 are both 0x1 and JolietNameLength and JolietLength64 are both 0x40, so a cast
    /// between the two enums keeps each bit.
    /// </summary>
    [Flags]
    [Obsolete("Replaced by ImageConstraints")]
    public enum ImageConstraint
    {
        None = 0,
        IsoIdLength_8_3 = 0x1,
        IsoIdLength_31 = 0x2,
        IsoIdLength_212 = 0x4,
        IsoTreeDepth = 0x8,
        IsoIdText = 0x10,
        JolietNameLength = 0x40,
        /// <summary>
        /// IsoLevel1 is 0x1 | 0x8 = 0x9, and IsoStrictLevel1 adds 0x10 for 0x19; the bit 0x20 is
        /// not used.
        /// </summary>
        IsoLevel1 = IsoIdLength_8_3 | IsoTreeDepth,
        IsoLevel2 = IsoIdLength_31 | IsoTreeDepth,
        IsoLongLevel2 = IsoIdLength_212 | IsoTreeDepth,
        IsoStrictLevel1 = IsoLevel1 | IsoIdText,
        IsoStrictLevel2 = IsoLevel2 | IsoIdText,
        IsoStrictLongLevel2 = IsoLongLevel2 | IsoIdText,
        JolietStandard = JolietNameLength
    }

    [Flags]
    public enum ImageConstraints
    {
        None            = 0,
        IsoLength8p3    = 0x1,
        IsoLength31     = 0x2,
        IsoLength212    = 0x4,
        IsoTreeDepth    = 0x8,
        IsoText         = 0x10,
        JolietLength64  = 0x40,
        /// <summary>
        /// Each level pairs one length bit with IsoTreeDepth: IsoLevel2 is 0xA and IsoLongLevel2 is
        /// 0xC. A strict level adds IsoText, giving 0x1A and 0x1C, so HasFlag(IsoLevel1) is true
        /// for IsoStrictLevel1 because 0x19 contains 0x9.
        /// </summary>
        IsoLevel1           = IsoLength8p3 | IsoTreeDepth,
        IsoLevel2           = IsoLength31 | IsoTreeDepth,
        IsoLongLevel2       = IsoLength212 | IsoTreeDepth,
        IsoStrictLevel1     = IsoLevel1 | IsoText,
        IsoStrictLevel2     = IsoLevel2 | IsoText,
        IsoStrictLongLevel2 = IsoLongLevel2 | IsoText,
        JolietStandard      = JolietLength64
    }

    /// <summary>
    /// Burning method.
    /// </summary>
    public enum WriteMethod
    {
        /// <summary>
        /// Each member holds its own bit, but the enum carries no Flags attribute, so a combined
        /// value formats as a number rather than as a list of names. Unknown is 0 and is the
        /// default.
        /// </summary>
        Unknown        = 0x00000000,
        Packet         = 0x00000001,
        Tao            = 0x00000002,
        Sao            = 0x00000004,
        RawDao         = 0x00000008,
        RawDao2352     = 0x00000010,
        FullRawDao     = 0x00000020,
        /// <summary>
        /// The DVD and Blu-ray methods take the bits from 0x40 upward, after the six CD methods.
        /// </summary>
        DvdIncremental = 0x00000040,
        DvdDao         = 0x00000080,
        DvdLayerJump   = 0x00000100,
        BluRay         = 0x00000200
    }

    /// <summary>
    /// Each value equals the number in its name, so (int)Cmd10 yields 10.
    /// </summary>
    public enum ScsiCommandLength
    {
        Cmd6  = 6, 
        Cmd10 = 10,
        Cmd12 = 12
    }

    public enum ScsiCommandDirection
    {
        Unspecified = 0, 
        Read = 1,
        Write = 2
    }

    public enum ScsiCommandTimeout
    {
        /// <summary>
        /// Each value is written as a factor times 1000: Short is 10000 and Long is 180000,
        /// eighteen times Short.
        /// </summary>
        Short = 10 * 1000,
        Long = 180 * 1000
    }

    public enum MediaReady
    {
        /// <summary>
        /// Present is 0, so a zeroed or default MediaReady reads as Present, not as StateUnknown.
        /// </summary>
        Present    = 0, 
        NotPresent = 1, 
        StateUnknown = 2
    }

    public enum LayerJumpRecordingStatus
    {
        /// <summary>
        /// NoLayerJump is 0 and so the default of an unset field.
        /// </summary>
        NoLayerJump = 0, 
        Unspecified = 1,
        ManualLayerJump = 2, 
        IntervalLayerJump = 3
    }

    public enum SubChannelFormat
    {
        None = 0, 
        PWDeinterleaved = 1, 
        PWRaw = 2
    }

    public enum QSubChannelFormat
    {
        /// <summary>
        /// Position, Mcn and Isrc have the same numbers, 1 to 3, as CurrentPosition,
        /// MediaCatalogNumber and Isrc in QSubchannelInfoType, so a cast keeps those three. That
        /// enum has nothing at 4 and adds 5.
        /// </summary>
        Unknown  = 0, 
        Position = 1, 
        Mcn      = 2, 
        Isrc     = 3
    }

    /// <summary>
    ///  This field specifies CD-ROM Mode 2 formed subheader block type byte.
    /// </summary>
    public enum Mode2BlockType
    {
        /// <summary>
        /// The eight members are single bits from 0x01 to 0x80 and fill one byte exactly, so any
        /// combination fits in a byte, though no Flags attribute is set.
        /// </summary>
        EndOfRecord     = 0x01, 
        Video           = 0x02, 
        Audio           = 0x04, 
        Data            = 0x08,
        Trigger         = 0x10, 
        Form2           = 0x20, 
        RealTime        = 0x40, 
        EndOfFile       = 0x80
    }

    /// <summary>
    /// CD-ROM Mode 2 formed subheader.
    /// </summary>
    [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, Pack = 1)]
    public struct Mode2FormedSubheader
    {
        /// <summary>
        /// Sequential layout with Pack = 1 and four byte fields gives a 4-byte struct whose bytes
        /// follow declaration order; reordering the fields changes which byte each one maps to.
        /// </summary>
        private byte FileNumber;
        private byte ChannelNumber;
        private byte BlockType;
        private byte CodingInformation;
    }

    public enum TrackType
    {
        /// <summary>
        /// Track types run contiguously from 0 to 9; Error is 255, i.e. 0xFF, the largest byte
        /// value.
        /// </summary>
        Audio         = 0, 
        Mode0         = 1, 
        Mode1         = 2, 
        Mode2Formless = 3,
        Mode2Form1    = 4, 
        Mode2Form2    = 5, 
        Mode2Mixed    = 6, 
        ModeRaw       = 7,
        Mode2Form1Xa  = 8, 
        Mode2Form1XaRaw = 9, 
        Error = 255
    }
    
    public enum RawPoint
    {
        /// <summary>
        /// Each decimal value equals the hex in its name: 160 is 0xA0, 176 is 0xB0 and 192 is 0xC0.
        /// </summary>
        A0  = 160, 
        A1  = 161, 
        A2  = 162,
        B0  = 176, 
        C0  = 192
    }

    /// <summary>
    /// int is the default underlying type anyway; CLV is 0 and so the default.
    /// </summary>
    public enum RotationControlType : int
    {
        CLV   = 0, 
        CAV   = 1
    }

    public struct Speed1xKB
    {
        /// <summary>
        /// A rate divided by one of these gives a multiple: 1764 / CD is about 10, 5540 / DVD is 4
        /// and 8992 / BD is 2.
        /// </summary>
        public const double CD  = 44.1 * 2 * 2; //176.4 KB/s
        public const double DVD = 1385;
        public const double BD  = 4496;
    }

    public enum SessionType
    {
        /// <summary>
        /// Values run from 0 to 4, and Cdda, at 0, is the default.
        /// </summary>
        Cdda   = 0, 
        CdRom  = 1, 
        Cdi    = 2, 
        CdRomXa = 3, 
        Raw     = 4
    }

    public enum QSubchannelInfoType
    {
        /// <summary>
        /// No member is 4; AdditionalInformation sits at 5.
        /// </summary>
        InformationNotSupplied = 0,
        CurrentPosition        = 1,
        MediaCatalogNumber     = 2,
        Isrc                   = 3,
        AdditionalInformation  = 5 //<! to be used with raw QSubChannel read
    }

    /// <summary>
    /// Enumeration of media profiles per Ecma-330
    /// </summary>
    public enum MediaProfile
    {
        // CD

        /// <summary>
        /// Media type is either unknown or unrecognized.
        /// </summary>
        Unknown = 0xffff,       
        /// <summary>
        /// No Current Profile
        /// </summary>
        NoCurrentProfile = 0x0000,
        /// <summary>
        /// CD-ROM
        /// </summary>
        CdRom = 0x08,
        /// <summary>
        /// CD-R
        /// </summary>
        CdR = 0x09,
        /// <summary>
        /// CD-RW
        /// </summary>
        CdRw = 0x0A,

        // DVD

        /// <summary>
        /// DVD-ROM
        /// </summary>
        DvdRom = 0x10,
        /// <summary>
        /// DVD-R (Sequential Recording)
        /// </summary>
        DvdMinusRSeq = 0x11,
        /// <summary>
        /// DVD-RAM (DVD Random Access Memory)
        /// </summary>
        DvdRam = 0x12,
        /// <summary>
        /// DVD-RW (Restricted Overwrite)
        /// </summary>
        DvdMinusRwRo = 0x13,
        /// <summary>
        /// DVD-RW (incremental)
        /// </summary>
        DvdMinusRwSeq = 0x14,
        /// <summary>
        /// DVD-DL-R (Sequential Access)
        /// </summary>
        DvdMinusRDLSeq = 0x15,
        /// <summary>
        /// DVD-DL-R (Layer Jump Recording)
        /// </summary>
        DvdMinusRDLJump = 0x16,

        /// <summary>
        /// DVD+RW (VCAV)
        /// </summary>
        DvdPlusRw = 0x1A,
        /// <summary>
        /// DVD+R (VCAV)
        /// </summary>
        DvdPlusR = 0x1B,
        /// <summary>
        /// DVD+RW DL
        /// </summary>
        DvdPlusRwDL = 0x2A,
        /// <summary>
        /// DVD+R DL
        /// </summary>
        DvdPlusRDL = 0x2B,
       
        // BlauRay
        
        /// <summary>
        /// Blu-ray Disc ROM (cannot be written)
        /// </summary>
        BdRom =  0x0040,       // Blu-ray Disc ROM (cannot be written).
        /// <summary>
        /// Blu-ray Disc SRM ( Sequential Relative)
        /// </summary>
        BdRSrm = 0x0041,        // Blu-ray Recordable
        /// <summary>
        /// Blu-ray Disc SRM+POW
        /// </summary>
        BdRSrmPow = 0xF001,     // BD-R Recordable SRM + POW
        /// <summary>
        /// Blu-ray Disc RRM ( Random Relative)
        /// </summary>
        BdRRrm = 0x0042,        // Blu-ray Recordable (Random Recording)
        /// <summary>
        /// Blu-ray Disc RE
        /// </summary>
        BdRe = 0x0043           // Blu-ray Rewritable, able to support a 20 Mbps data transfer rate.
   }

    /// <summary>
    /// Format types.
    /// </summary>
    public enum FormatType
    {
        /// <summary>
        /// CdMinusRwQuick is 0 and the rest are single bits up to 0x100, which exceeds a byte. The
        /// enum has no Flags attribute, so combinations format as numbers.
        /// </summary>
        CdMinusRwQuick                = 0x00,
        DvdMinusRwQuick               = 0x01,
        DvdMinusRwFull                = 0x02,
        DvdMinusRwQuickGrowLastSession = 0x04,
        DvdMinusRwQuickAddSession     = 0x08,
        DvdPlusRwFull                 = 0x10,
        DvdPlusRwRestart              = 0x20,
        DvdPlusRwStop                 = 0x40,
        DvdRamFull                    = 0x80,
        DvdRamQuick                   = 0x100
    }

    [Flags]
    public enum LicenseStatusFlags
    {
        /// <summary>
        /// Because Ready is 0, HasFlag(Ready) returns true for every value; readiness has to be
        /// tested with == Ready.
        /// </summary>
        Ready                   = 0,
        ValidationInProgress    = 0x01
    }
    
    /// <summary>
    /// Indicates how data was read from ISrcMediaImage by ISrcBlockDeviceAdapter::MergeImages.
    /// </summary>
    public enum MergeDirection
    {
        /// <summary>
        /// Left is 0 and Right is 1 by declaration order, so reordering the members swaps their
        /// values.
        /// </summary>
        Left, //!< Corresponds to first ISrcMediaImage after right.
        Right //!< Corresponds to first ISrcMediaImage after left.
    }

    /// <summary>
    /// Error facility.
    /// </summary>
    public enum ErrorFacility
    {
        /// <summary>
        /// The system facilities use 1 to 4 and the library facilities use the contiguous block
        /// 1000 to 1009, so the two sets cannot collide.
        /// </summary>
        Success = 0,
        SystemWindows = 1, // Windows GetLastError() code is stored in ErrorMgr::m_ec. Cross platform use.
        SystemMacOSStatus = 2, // GetError::m_ec is "Core Foundation return type OSStatus", like kCFURLUnknownError.
        SystemMacMach = 3, // GetError::m_ec is "Core Foundation return type kern_return_t"
        SystemPosix = 4, // GetError::m_ec is "UNIX errno"
        Engine = 1000, //!< Corresponds to Burner::EngineError.
        Device = 1001, //!< Corresponds to Burner::DeviceError.
        DeviceEnumerator = 1002, //!< Corresponds to Burner::DeviceEnumeratorError.
        DiscLayout = 1003, //!< Corresponds to Burner::DiscLayoutError.
        DiscArchive = 1004, //!< Corresponds to Burner::DiscArchiveError.
        AudioCD = 1005, //!< Corresponds to Burner::AudioCDError.
        DataDisc = 1006, //!< Corresponds to Burner::DataDiscError.
        BlockDevice = 1007, //!< Corresponds to Burner::BlockDeviceError.
        DiscCopy = 1008, //!< Corresponds to Burner::DiscCopyError.
        VideoDVD = 1009 //!< Corresponds to Burner::VideoDVDError.
    }

    /// <summary>
    /// This structure replicated SCSIULtils::PCM_FORMAT for P/Invoke
    /// </summary>
    [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, Pack = 1)]
    public struct PCMAudioFormat
    {
        /// <summary>
        /// With Pack = 1 the fields sit at offsets 0, 2 and 6 for 8 bytes in all; default packing
        /// would move SamplesPerSec to offset 4 and round the size to 12.
        /// </summary>
        public Int16 Channels;
        public Int32 SamplesPerSec;
        public Int16 BitsPerSample;
    }; 

    /// <summary>
    /// Indicates Finalization status of a disc
    /// </summary>
    public enum DiscStatus
    {
 	    /// <summary>
 	    /// Closed is 2 here but 3 in SessionState, so casting a DiscStatus to SessionState turns
 	    /// Closed into Damaged; Empty and Open line up at 0 and 1.
 	    /// </summary>
 	    Empty                   = 0,  // No information in Disk (blank)
	    Open                    = 1,  // Disk is open (at least one session written but not closed)
	    Closed                  = 2   // Disk is closed (written in TAO, SAO, Packet mode, or fully finalized)
    };

    /// <summary>
    /// This enumeration is left for backward binary compatibility with 1.2.
    /// </summary>
    [Obsolete("Replaced by DiscStatus")]
    public enum DiskStatus
    {
        /// <summary>
        /// The values match DiscStatus, so casting an old DiskStatus to DiscStatus keeps its
        /// meaning.
        /// </summary>
        Empty                   = 0,
        Open                    = 1,
        Closed                  = 2
    }

    /// <summary>
    /// Indicates status of a particular session in a disc
    /// </summary>
    public enum SessionState
    {
	    Empty                   = 0, // No information in session (blank)
	    Open                    = 1, // Session is open (tracks written but not closed)
	    /// <summary>
	    /// Damaged has no counterpart in DiscStatus; it sits between Open and Closed, so a numeric
	    /// comparison such as state &gt;= Open includes damaged sessions.
	    /// </summary>
	    Damaged                 = 2,
	    Closed                  = 3
    };

    /// <summary>
    /// SCSI interface error codes.
    /// </summary>
    public enum ScsiInterfaceError
    {
        /// <summary>
        /// No member is 1, and CheckSense, at 5, is the highest code.
        /// </summary>
        Success             = 0,  
        DeviceError         = 2,  
        DeviceNotSet        = 3,  
        InvalidParameters   = 4,  
        CheckSense          = 5
    }

    /// <summary>
    /// Type of eraseing operation
    /// </summary>
    public enum EraseType
    {
        /// <summary>
        /// The values are implicit, from Disc at 0 to LastSession at 6, so inserting a member
        /// shifts every later one. Disc is the default.
        /// </summary>
        Disc,                   //!< Default Erase.
        Minimal,                //!< NERO-like fast erase.
        LastTrack,                      //!< Erase last track.
        UnreserveLastTrack,     //!< Unreserve last track (Complete reserved track).
        UncloseLastTrack,               //!< Unclose last track (Close track).
        UncloseLastSession,             //!< Unclose last session (Complete session).
        LastSession,            //!< Erase last session.
    }

    /// <summary>
    /// UDF revision.
    /// </summary>
    public enum UdfRevision {
        /// <summary>
        /// The hex digits spell the revision, so numeric comparison orders revisions: Revision150
        /// is 0x150 = 336 and Revision200 is 0x200 = 512.
        /// </summary>
        Revision102 = 0x0102,
        Revision150 = 0x0150,
        Revision200 = 0x0200,
        Revision201 = 0x0201,
        Revision250 = 0x0250,
        Revision260 = 0x0260
    }

    public enum UdfTextEncoding
    {
        /// <summary>
        /// Unicode is an alias with the value 0x10 of Utf16, so a value of 0x10 may format under
        /// either name.
        /// </summary>
        Ansi = 0x08,
        Utf16 = 0x10,
        [System.Obsolete("Replaced by UdfTextEncoding.Utf16.")]
        Unicode = Utf16
    }

    [Flags]
    public enum UdfPermissions
    {
        /// <summary>
        /// Each class takes five bits: the Group bits are the Other bits shifted left by 5 and the
        /// User bits are shifted by 10, e.g. OtherRead 0x04, GroupRead 0x80 and UserRead 0x1000.
        /// </summary>
        OtherExecute = 0x01,
        OtherWrite = 0x02,
        OtherRead = 0x04,
        OtherChAttr = 0x08,
        OtherDelete = 0x10,

        GroupExecute = 0x20,
        GroupWrite = 0x40,
        GroupRead = 0x80,
        GroupChAttr = 0x100,
        GroupDelete = 0x200,

        UserExecute = 0x400,
        UserWrite = 0x800,
        UserRead = 0x1000,
        UserChAttr = 0x2000,
        UserDelete = 0x4000,

        /// <summary>
        /// Read is 0x1000 | 0x80 | 0x04 = 0x1084, and ReadExecute adds 0x400 | 0x20 | 0x01 for
        /// 0x14A5.
        /// </summary>
        Read = UserRead | GroupRead | OtherRead,
        ReadExecute = Read | UserExecute | GroupExecute | OtherExecute,
        /// <summary>
        /// 0x7FFF sets all fifteen bits, i.e. every single-bit member above.
        /// </summary>
        All = 0x7FFF,
    }

    /// <summary>
    /// Allocation extent descriptor overhead
    /// </summary>
    public enum UdfAllocDescType {
        Short = 0x01,       //!<  Short Allocation Descriptor
        Long = 0x02         //!<  Long Allocation Descriptor
    }

    /// <summary>
    /// Validation Level.
    /// </summary>
    public enum VideoDVDValidation
    {
        Minimal = 0, //!< Minimal Media Validation
        /// <summary>
        /// Full is -1, all bits set as an int, so it compares below Minimal; levels have to be
        /// compared for equality rather than ordered.
        /// </summary>
        Full = -1
    }
}

namespace WpfSDK.SDKDef
{
        /// <summary>
        /// Values start at 2; the doc comment on each member names the header or info struct that
        /// goes with that data type.
        /// </summary>
        public enum xxxdatatype : int
        {
            /// <summary>
            /// stream_file_header
            /// </summary>
            temp = (2),
            /// <summary>
            /// frame_file_header
            /// </summary>
            video = (3),
            /// <summary>
            /// QuarerenRtspInfo
            /// </summary>
            video_rtsp = (4),
            video_mix = (5)
        }
}

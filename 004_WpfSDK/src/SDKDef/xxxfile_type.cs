namespace WpfSDK.SDKDef
{
	/// <summary>
	/// Kinds of files kept on disk, with the playback codes of xxxmediafile (a stream opens as 2).
	/// </summary>
	public enum xxxfile_type
	{
		xxxfile_type_frame = 0,
		xxxfile_type_stream = 2,
		xxxfile_type_png = 1,
		xxxfile_type_jpg = 4,
	}
}

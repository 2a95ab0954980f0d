namespace WpfSDK.SDKDef
{
	/// <summary>
	/// Kinds of files kept on the camera and on disk.
	/// </summary>
	public enum xxxfile_type
	{
		xxxfile_type_frame = 0,
		xxxfile_type_stream = 1,
		xxxfile_type_png = 2,
		xxxfile_type_jpg = 3,
	}
}

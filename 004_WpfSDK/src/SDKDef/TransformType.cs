namespace WpfSDK.SDKDef
{
	public enum TransformType : byte
	{
		/// <summary>
		/// None is 0. Alg_Transform receives this value as an Int32.
		/// </summary>
		None,
        Rotate90,       //顺时针旋转90度
		Rotate180,      //顺时针旋转180度
		Rotate270,      //顺时针旋转270度
		MirrorX,        //水平镜像
		MirrorY,        //垂直镜像
	}
}

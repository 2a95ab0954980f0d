/*
 * Int flip and mix codes; Flip_XY is 3, the X bit and the Y bit combined.
 */
namespace WpfSDK.SDKDef
{
	public enum MixFlip : int
	{
		Flip_NN = 0,
		Flip_XN = 1,
		Flip_NY = 2,
		Flip_XY = 3,
	}

	public enum MixMode : int
	{
		MixMode_IR = 0,
		MixMode_VIS = 1,
		MixMode_DSX = 2,
		MixMode_BLEND = 3,
		MixMode_PIP = 4,
	}
}

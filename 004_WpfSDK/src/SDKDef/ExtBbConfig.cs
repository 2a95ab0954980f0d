/*
 * Sequential external correction settings: an enable flag, a temperature, and an x, y position
 * with a radius.
 */
using System;
using System.Runtime.InteropServices;

namespace WpfSDK.SDKDef
{
	[StructLayout(LayoutKind.Sequential)]
	public struct ExtBbConfig
	{
		[MarshalAs(UnmanagedType.U2)]
		public UInt16 ExtBbConfigEnable; //外部黑唇体矫正配置使能
		/// <summary>
		/// Signed, unlike the other four fields, so this value can be below zero.
		/// </summary>
		public Int16 ExtBbConfigTemp;    //外部黑唇体矫正配置温度
		[MarshalAs(UnmanagedType.U2)]
		public UInt16 ExtBbConfigX;		//外部黑唇体矫正配置x坐标
		[MarshalAs(UnmanagedType.U2)]		
		public UInt16 ExtBbConfigY;		//外部黑唇体矫正配置y坐标
		[MarshalAs(UnmanagedType.U2)]		
		public UInt16 ExtBbConfigRadius;	//外部黑唇体矫正配置外径
	}
}

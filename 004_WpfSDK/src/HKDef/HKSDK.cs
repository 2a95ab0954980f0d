using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.ServiceModel.Discovery;
using System.Xml.Serialization;

namespace WpfSDK.HKDef
{
    public static class HKSDK
    {
        /// <summary>
        /// 初始化SDK
        /// </summary>
        /// <returns>成功返回：ture 失败返回：false</returns>
        [DllImport("HCNetSDK.dll")]
        public static extern bool NET_DVR_Init();

        /// <summary>
        /// 释放SDK资源
        /// </summary>
        /// <returns>成功返回：ture 失败返回：false</returns>
        [DllImport("HCNetSDK.dll")]
        public static extern bool NET_DVR_Cleanup();

        /// <summary>
        /// 返回最后操作的错误代码
        /// </summary>
        /// <returns> 可以用此函数返回的全局错误码来判断操作失败原因</returns>
        [DllImport("HCNetSDK.dll")]
        public static extern uint NET_DVR_GetLastError();

        /// <summary>
        /// 用户注册设备 v30
        /// </summary>
        /// <returns>失败返回 -1 成功返回>=0</returns>
        [DllImport("HCNetSDK.dll", EntryPoint = "NET_DVR_Login_V30")]
        public static extern Int32 NET_DVR_Login_V30(
            String sDVRIP, //设备IP地址
            UInt16 wDVRPort, //设备端口
            String sUserName,//登录用户名 
            String sPassword,//登录密码
            ref NET_DVR_DEVICEINFO_V30 lpDeviceInfo);//设备信息 输出参数

        /// <summary>
        /// 用户注册设备 v40
        /// </summary>
        /// <returns>失败返回 -1 成功返回>=0</returns>
        [DllImport("HCNetSDK.dll", EntryPoint = "NET_DVR_Login_V40")]
        public static extern Int32 NET_DVR_Login_V40(
            ref NET_DVR_USER_LOGIN_INFO pLoginInfo, //登录参数，包括设备IP、账户和密码等
            ref NET_DVR_DEVICEINFO_V40 lpDeviceInfo); //设备信息(出参)

        /// <summary>
        /// 退出登录
        /// </summary>
        /// <param name="iUserID"></param>
        /// <returns></returns>
        [DllImport("HCNetSDK.dll")]
        public static extern bool NET_DVR_Logout(
            Int32 iUserID
            );

        /// <summary>
        /// 云台控制（4扩展）
        /// </summary>
        /// <param name="lUserID">登录返回id</param>
        /// <param name="lChannel">通道</param>
        /// <param name="dwPTZCommand">命令类型 1.枚举值：0-停止云台动作；1-向上；2-向下；3-向左；4-向右；5-加速按键;6-减速按键；
        /// 7-焦距变小（倍率固定调整，长按可无限调）；8-焦距变大（倍率固定调整，长按可无限调）；9-焦点前调；10-焦点后调；11-光圈扩大；12-光圈缩小；13-开雨刷；
        /// 14-打开远光灯；15-打开红外灯；16-打开辅助灯；21-转至监控点前的预置点；33-左上；34-左下；35-右上；36-右下；37-自动控制；
        /// 特殊命令（传输特殊参数）：17-启动一键聚焦；18-调用巡航；19-开始记录轨迹；20-结束记录轨迹；22-全景扫描（以水平方向360度扫描）；23-开始随机扫描映射表；24-结束随机扫描，退出30；
        /// 25(locate) 按点位置定位，
        /// 实际到达点为：byActionTimes>0时，按照压入帧数，累计放大或缩小倍数；byActionTimes=0时，缩放到比例为byZoomRatio*10%，byZoomRatio（缩小倍率，>0有效）  byCommandType字段为1
        /// 26(EnablePTZManualAlarm使能云台手动控制时的联动布防) 27(DisablePTZManualAlarm失能云台手动控制时的联动布防)
        /// 28(PTZCorridorMode启动/停止走廊模式)  29 接收一个OSD信息字符串命令
        /// 30 规整位置 相机左下角10%的区域居中(等同于轻推摇杆一下)</param>
        /// <param name="dwStop">0-开始，1-停止</param>
        /// <returns></returns>
        [DllImport("HCNetSDK.dll")]
        public static extern bool NET_DVR_PTZControl_Other(Int32 lUserID, Int32 lChannel, UInt32 dwPTZCommand, UInt32 dwStop);


        /// <summary>
        /// 带速度的云台控制
        /// </summary>
        /// <param name="lUserID"></param>
        /// <param name="lChannel"></param>
        /// <param name="dwPTZCommand"></param>
        /// <param name="dwStop"></param>
        /// <param name="dwSpeed">云台转动速度，范围 [1,7]，数值越大，转动速度越快，0表示保留默认方式</param>
        /// <returns></returns>
        [DllImport("HCNetSDK.dll")]
        public static extern bool NET_DVR_PTZControlWithSpeed_Other(Int32 lUserID, Int32 lChannel, UInt32 dwPTZCommand, UInt32 dwStop, UInt32 dwSpeed);

        /// <summary>
        /// 云台预置点控制（4扩展）
        /// </summary>
        /// <param name="lUserID">登录返回id</param>
        /// <param name="lChannel">通道</param>
        /// <param name="dwPTZPresetCmd">操作类型：1-设置预置点，2-清除预置点，8-设置缩放，9-清除缩放，10-转至预置点（摄像机快速定位到预置点），11-设置镜像，12-清除镜像，13-开关镜像</param>
        /// <param name="dwPresetIndex">预置点序号，取值范围1-最大预置点数（通过GET /ISAPI/PTZCtrl/channels/<ID>/capabilities获取）</param>
        /// <returns></returns>
        [DllImport("HCNetSDK.dll")]
        public static extern bool NET_DVR_PTZPreset_Other(Int32 lUserID, Int32 lChannel, UInt32 dwPTZPresetCmd, UInt32 dwPresetIndex);


        /// <summary>
        ///获取设备配置信息
        /// </summary>
        /// <param name="lUserID">NET_DVR_Login_V40返回值</param>
        /// <param name="dwCommand">NET_DVR_GET_DEVICECFG_V40 获取设备配置信息</param>
        /// <param name="lChannel">当相关配置为设备参数时，设置为0xFFFFFFFF;当配置与图像通道相关时，指定为具体图像通道号</param>
        /// <param name="lpOutBuffer">输出缓冲区指针</param>
        /// <param name="dwOutBufferSize">接收数据的缓冲长度（以字节为单位）	输入有效的缓冲长度</param>
        /// <param name="lpBytesReturned">实际收到的数据长度指针</param>
        /// <returns></returns>
        [DllImport("HCNetSDK.dll")]
        public static extern bool NET_DVR_GetDVRConfig(Int32 lUserID, UInt32 dwCommand, Int32 lChannel, IntPtr lpOutBuffer, UInt32 dwOutBufferSize, ref UInt32 lpBytesReturned);

        /// <summary>
        /// 设置设备配置信息
        /// </summary>
        /// <param name="lUserID">NET_DVR_Login_V40返回值</param>
        /// <param name="dwCommand">NET_DVR_SET_DEVICECFG_V40 设置设备配置参数</param>
        /// <param name="lChannel">当相关配置为设备参数时，设置为0xFFFFFFFF;当配置与图像通道相关时，指定为具体图像通道号</param>
        /// <param name="lpInBuffer">输入缓冲区指针</param>
        /// <param name="dwInBufferSize">输出的缓冲区长度，以字节为单位</param>
        /// <returns></returns>
        [DllImport("HCNetSDK.dll")]
        public static extern bool NET_DVR_SetDVRConfig(Int32 lUserID, UInt32 dwCommand, Int32 lChannel, IntPtr lpInBuffer, UInt32 dwInBufferSize);

        /// <summary>
        /// 通用获取地址配置(不通用)
        /// </summary>
        /// <param name="iUserID"></param>
        /// <param name="dwCommand">NET_DVR_GET_IP_CFG 网络参数配置 </param>
        /// <param name="lpConfigParam"></param>
        /// <returns></returns>
        [DllImport("HCNetSDK.dll")]
        public static extern bool NET_DVR_GetSTDConfig(Int32 iUserID, UInt32 dwCommand, ref NET_DVR_STD_CONFIG lpConfigParam);

        /// <summary>
        /// 通用设置IP地址配置(不通用)
        /// </summary>
        /// <param name="iUserID"></param>
        /// <param name="dwCommand">NET_DVR_SET_IP_CFG 网络参数配置</param>
        /// <param name="lpConfigParam"></param>
        /// <returns></returns>
        [DllImport("HCNetSDK.dll")]
        public static extern bool NET_DVR_SetSTDConfig(Int32 iUserID, UInt32 dwCommand, ref NET_DVR_STD_CONFIG lpConfigParam);

        /// <summary>
        /// 通过XML协议管理设备,获取设备支持的能力
        /// </summary>
        /// <param name="lUserID">NET_DVR_Login_V40 返回值</param>
        /// <param name="dwAbilityType">获取能力类型 NET_DVR_GET_DEVICE_ABILITY_INFO	获取设备全部或者指定能力集（通过发送XML报文获取）</param>
        /// <param name="lp">lpOutBuffer：输出参数缓冲指针, 设备支持的能力</param>
        /// <returns></returns>
        [DllImport("HCNetSDK.dll")]
        public static extern bool NET_DVR_GetSTDAbility(Int32 lUserID, UInt32 dwAbilityType, ref NET_DVR_STD_ABILITY lp);

        /// <summary>
        /// 开始接收设备透明通道数据
        /// </summary>
        /// <param name="lUserID">设备ID</param>
        /// <param name="lSerialPort">设备端RS232、RS422的串口号 1-RS232串口，对应“RS-232”串口，2-RS422串口，该串口用于连接“透明通道”或者PTZ，具体串口用途要看设备的“通道输入源串口设置”，3-RS485串口，该串口用于连接“RS485透明通道485控制”或者PTZ，具体串口用途要看设备的“通道输入源串口设置”，7-RS232C（调试口），主要用于调试设备，一般客户不使用</param>
        /// <param name="fSerialDataCallBack">接收串口数据回调函数地址</param>
        /// <param name="dwUser">用户数据</param>
        /// <returns></returns>
        [DllImport("HCNetSDK.dll")]
        public static extern Int32 NET_DVR_SerialStart(Int32 lUserID, Int32 lSerialPort, SERIALDATACALLBACK fSerialDataCallBack, UInt32 dwUser);

        /// <summary>
        /// 透明串口通道透传数据到设备串口
        /// </summary>
        /// <param name="lSerialHandle">串口通道号</param>
        /// <param name="lChannel">通道号</param>
        /// <param name="pSendBuf">外部输入数据指针</param>
        /// <param name="dwBufSize">数据长度</param>
        /// <returns></returns>
        [DllImport("HCNetSDK.dll")]
        public static extern bool NET_DVR_SerialSend(Int32 lSerialHandle, Int32 lChannel, IntPtr pSendBuf, UInt32 dwBufSize);

        /// <summary>
        /// 关闭设备端透明串口通道
        /// </summary>
        /// <param name="lSerialHandle">串口通道号</param>
        /// <returns></returns>
        [DllImport("HCNetSDK.dll")]
        public static extern bool NET_DVR_SerialStop(Int32 lSerialHandle);

        /// <summary>
        /// 抓取JPEG图片
        /// </summary>
        /// <param name="lUserID">NET_DVR_Login_V40 返回值</param>
        /// <param name="lChannel"> 按组合从1开始，比如：192.0.0.64 1通道就为1，192.0.0.64上1 IPC就为33</param>
        /// <param name="lpJpegPara">JPEG 图象参数</param>
        /// <param name="sPicFileName">抓拍图片路径+名称</param>
        /// <returns></returns>
        [DllImport("HCNetSDK.dll")]
        public static extern bool NET_DVR_CaptureJPEGPicture(Int32 lUserID, Int32 lChannel, ref NET_DVR_JPEGPARA lpJpegPara, string sPicFileName);


        /// <summary>
        /// 抓取JPEG图片到缓存（大缓存模式）
        /// </summary>
        /// <param name="lUserID">NET_DVR_Login_V40 返回值</param>
        /// <param name="lChannel"> 按组合从1开始，比如：192.0.0.64 1通道就为1，192.0.0.64上1 IPC就为33</param>
        /// <param name="lpJpegPara">JPEG图象参数</param>
        /// <param name="ptr">用来保存图片数据的缓存</param>
        /// <param name="dwPicSize">数据缓存长度(字节)</param>
        /// <param name="lpSizeReturned">实际返回JPEG图象数据长度</param>
        /// <returns></returns>
        [DllImport("HCNetSDK.dll")]
        public static extern bool NET_DVR_CaptureJPEGPicture_NEW(Int32 lUserID, Int32 lChannel, ref NET_DVR_JPEGPARA lpJpegPara, IntPtr ptr, Int32 dwPicSize, ref Int32 lpSizeReturned);


        /// <summary>
        /// Finds ONVIF network video transmitters on the local subnet by WS-Discovery multicast and
        /// returns their distinct IPv4 host addresses.
        /// </summary>
        public static string[] DiscoverDevices()
        {
            FindCriteria findCriteria = new FindCriteria();
            // 指定构造请求实例时使用的目标类型名
            findCriteria.ContractTypeNames.Add(new System.Xml.XmlQualifiedName(
                "NetworkVideoTransmitter",
                "http://www.onvif.org/ver10/network/wsdl"));
            // 指定构造请求实例时使用的最大结果数
            findCriteria.MaxResults = 16;
            // 指定发现请求的时长
            findCriteria.Duration = TimeSpan.FromSeconds(2);
            // 根据多播终节点的基本形式创建默认的“查找”客户端
            FindResponse findResponse;
            using (DiscoveryClient discoveryClient = new DiscoveryClient(
                new UdpDiscoveryEndpoint(DiscoveryVersion.WSDiscoveryApril2005)))
            {
                // 以构造的请求实例发起查找相应的终节点
                findResponse = discoveryClient.Find(findCriteria);
            }
            // A device may list several URIs on the same host, so a set keeps each address once.
            HashSet<string> result = new HashSet<string>();
            foreach (var item in findResponse.Endpoints)
            {
                foreach (var xaddr in item.ListenUris)
                {
                    // IPv6 and host-name URIs are skipped; only dotted IPv4 addresses are
                    // returned.
                    if (xaddr.HostNameType == UriHostNameType.IPv4)
                        result.Add(xaddr.Host);
                }
            }

            return result.ToArray();
        }


    }


    /// <summary>
    /// Maps the device's SupplementLight XML; the root name, namespace and enum member names must
    /// match the device text exactly or deserialization fails.
    /// </summary>
    [XmlRoot("SupplementLight", Namespace = "http://www.hikvision.com/ver20/XMLSchema")]
    public class SupplementLight
    {
        /// <summary>
        /// Member names are the literal XML values, which is why they keep lower camel case.
        /// </summary>
        public enum SupplementMode
        {
            colorVuWhiteLight,
            close
        }

        public enum RegulatMode
        {
            auto,
            manual
        }


        [XmlAttribute(AttributeName = "version")]
        public string version { get; set; }

        public SupplementMode supplementLightMode { get; set; }

        public RegulatMode mixedLightBrightnessRegulatMode { get; set; }

        public int whiteLightBrightness { get; set; }
        public int irLightBrightness { get; set; }
    }

}

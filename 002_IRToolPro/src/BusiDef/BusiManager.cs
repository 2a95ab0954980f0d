/*
 * Tracks a two-state alarm. The first alarmed update records the time, asks the view to save the
 * alarm and loops the alarm sound. The sound stops only when an update reports no alarm more than
 * five seconds after that time, or when ResetState is called.
 */
using System;
using System.IO;
using System.Media;

namespace IRToolPro.BusiDef
{
    /// <summary>
    /// 业务管理器
    /// </summary>
    public class BusiManager
    {
        private FileStream _soundFS;
        /// <summary>报警提示音频</summary>
        private SoundPlayer _soundPlayer;

        /// <summary>构造</summary>
        public BusiManager()
        {
            // The stream stays open for the manager's lifetime because SoundPlayer reads from it;
            // a missing audio file makes the constructor throw.
            _soundFS = new FileStream(AppStatic.FileAlarmAudio, FileMode.Open, FileAccess.Read);
            _soundPlayer = new SoundPlayer(_soundFS);
        }
        /// <summary>报警间隔</summary>
        private static readonly TimeSpan Const_AlarmInterval = TimeSpan.FromSeconds(5);
        /// <summary>更新状态</summary>
        public void UpdateState(DateTime dt, bool isAlarmed, IBusiView busiView)
        {
            switch (_state)
            {
                case XBusiState.None:
                    {
                        if (isAlarmed)
                        {
                            _state = XBusiState.Alarmed;
                            _alarmTime = dt;
                            busiView.SaveAlarm(dt);
                            _soundPlayer.PlayLooping();
                        }
                    }
                    break;

                default:
                    {
                        // The interval counts from the alarm's start, not its last report: alarmed
                        // at t=0 s and cleared at t=3 s, it stays alarmed until an unalarmed
                        // update after t=5 s.
                        if (isAlarmed == false && dt - _alarmTime >Const_AlarmInterval)
                        {
                            _state = XBusiState.None;
                            _soundPlayer.Stop();
                        }
                    }
                    break;
            }
        }

        private XBusiState _state;          // 当前状态
        private DateTime _alarmTime;        // 报警时间
        /// <summary>恢复到正常的初始状态</summary>
        public void ResetState()
        {
            if (_state == XBusiState.None)
            {
                return;
            }
            _state = XBusiState.None;
            _soundPlayer.Stop();
        }
    }
}

using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace GreatPlayer.Models
{
    /// <summary>
    /// The gamepad through the Windows joystick API (winmm.dll).
    /// </summary>
    public static class JoyStick操作
    {
        private const uint JOYERR_NOERROR = 0;
        private const uint JOY_RETURNALL = 0xFF;

        [StructLayout(LayoutKind.Sequential)]
        public struct JOYINFOEX
        {
            public uint dwSize;
            public uint dwFlags;
            public uint dwXpos;
            public uint dwYpos;
            public uint dwZpos;
            public uint dwRpos;
            public uint dwUpos;
            public uint dwVpos;
            public uint dwButtons;
            public uint dwButtonNumber;
            public uint dwPOV;
            public uint dwReserved1;
            public uint dwReserved2;
        }

        [DllImport("winmm.dll")]
        private static extern uint joyGetNumDevs();

        [DllImport("winmm.dll")]
        private static extern uint joyGetPosEx(uint uJoyID, ref JOYINFOEX pji);

        private static uint 読む(uint padIndex, out JOYINFOEX info)
        {
            info = new JOYINFOEX() { dwSize = (uint)Marshal.SizeOf(typeof(JOYINFOEX)), dwFlags = JOY_RETURNALL };
            return joyGetPosEx(padIndex, ref info);
        }

        public class JoyPad
        {
            /// <summary>
            /// The indexes of the connected pads.
            /// </summary>
            public uint[] GetJoypads()
            {
                List<uint> pads = new List<uint>();
                uint count = joyGetNumDevs();
                for (uint i = 0; i < count; i++)
                {
                    if (読む(i, out _) == JOYERR_NOERROR)
                    {
                        pads.Add(i);
                    }
                }
                return pads.ToArray();
            }
        }

        /// <summary>
        /// An Xbox 360 pad as winmm sees it: the left stick on X and Y (-1..1, positive Y is down)
        /// and buttons 1-8 as A, B, X, Y, LB, RB, Back, Start.
        /// </summary>
        public class Xbox360_JoyPad
        {
            public JOYINFOEX JoyInfoEx;

            public double LeftStickX => 軸(JoyInfoEx.dwXpos);
            public double LeftStickY => 軸(JoyInfoEx.dwYpos);
            public bool ButtonA => ボタン(0);
            public bool ButtonB => ボタン(1);
            public bool ButtonX => ボタン(2);
            public bool ButtonY => ボタン(3);
            public bool ButtonLeftShoulder => ボタン(4);
            public bool ButtonRightShoulder => ボタン(5);
            public bool ButtonBack => ボタン(6);
            public bool ButtonStart => ボタン(7);

            /// <summary>
            /// Reads the pad; on an error the last state is kept.
            /// </summary>
            public void GetPosEx(uint padIndex)
            {
                if (読む(padIndex, out JOYINFOEX info) == JOYERR_NOERROR)
                {
                    JoyInfoEx = info;
                }
            }

            private static double 軸(uint pos)
            {
                return (pos - 32767.5) / 32767.5;
            }

            private bool ボタン(int n)
            {
                return (JoyInfoEx.dwButtons & (1u << n)) != 0;
            }
        }
    }
}

/*
 * Sends a chord of virtual keys through SendInput. The KeyCode setter builds press entries
 * followed by release entries in reverse order, and Run sends the whole array in one call. The
 * getter lists only the press entries, so XML serialization reads back what it wrote. With no keys
 * set, Run does nothing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;

using Gardenor.Otd;

namespace Gardenor.Client.VirtualKey
{
    public class KeyboardInput : EventAction
    {
        /// <summary>
        /// Element size passed to SendInput; it includes the placeholder fields.
        /// </summary>
        private static readonly int KeyStructSize = Marshal.SizeOf(typeof(KEYBDINPUT));
        private KEYBDINPUT[] keys = null;

        [DllImport("user32.dll")]
        private static extern uint SendInput(
            [In]int numberOfInputs,
            [In, Out]KEYBDINPUT[] input,
            [In]int structSize);

        /// <summary>
        /// The byte type overlaps a pointer-sized field, so this member takes pointer width. The
        /// implicit conversion from byte lets a constant be assigned directly and leaves the other
        /// bytes zero.
        /// </summary>
        [StructLayout(LayoutKind.Explicit)]
        private struct INPUTTYPE
        {
            [FieldOffset(0)]
            public byte type;

            [FieldOffset(0)]
            public IntPtr reserve;

            public static implicit operator INPUTTYPE(byte value)
            {
                var ret = new INPUTTYPE();
                ret.type = value;
                return ret;
            }
        }

        private struct KEYBDINPUT
        {
            public INPUTTYPE type;
            public const byte INPUT_KEYBOARD = 1;

            public short wVk;
            public short wScan;

            public const int KEY_EXTENDED = 0x1;
            public const int KEY_UP = 0x2;
            public const int KEY_SCANCODE = 0x8;

            public int dwFlags;
            public int time;
            public IntPtr dwExtraInfo;

            public uint placeHolder0;
            public uint placeHolder1;
        }

        public Gardenor.Otd.Keys[] KeyCode
        {
            get
            {
                if (this.keys == null)
                {
                    return null;
                }

                var list = new List<Keys>();
                foreach (var key in this.keys)
                {
                    if ((key.dwFlags & KEYBDINPUT.KEY_UP) != 0)
                    {
                        continue;
                    }
                    // Only the low byte of wVk is kept, matching the setter's cast.
                    list.Add((Keys)((byte)key.wVk));
                }
                return list.ToArray();
            }
            set
            {
                if (value == null)
                {
                    this.keys = null;
                    return;
                }

                // Example: [A, B] gives size 4. At i=0, slot 0 gets A down and slot 3 gets A up;
                // at i=1, slot 1 gets B down and slot 2 gets B up. The keys are pressed in order
                // and released in reverse. An empty array gives an empty buffer.
                int size = value.Length * 2;
                this.keys = new KEYBDINPUT[size];

                for (int i = 0; i < value.Length; i++)
                {
                    this.keys[i] = new KEYBDINPUT();
                    this.keys[i].type = KEYBDINPUT.INPUT_KEYBOARD;
                    this.keys[i].wVk = (byte)value[i];

                    this.keys[size - i - 1] = new KEYBDINPUT();
                    this.keys[size - i - 1].type = KEYBDINPUT.INPUT_KEYBOARD;
                    this.keys[size - i - 1].wVk = (byte)value[i];
                    this.keys[size - i - 1].dwFlags = KEYBDINPUT.KEY_UP;
                }
            }
        }

        public override void Run(object obj, EventArgs args)
        {
            if (this.keys == null)
            {
                return;
            }
            SendInput(this.keys.Length, this.keys, KeyStructSize);
        }
    }
}

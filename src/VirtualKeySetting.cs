using System;
using System.Xml.Serialization;

using Gardenor.Otd;

namespace Gardenor.Client.VirtualKey
{
    /// <summary>
    /// Virtual Key機能の設定用クラス
    /// Virtual Key機能の動作はこのクラスで定義されたプロパティによって定義される
    /// </summary>
    public sealed class VirtualKeySetting
    {
        /// <summary>
        /// Read from the executable's folder by ConfirmSetting. If it cannot be loaded, the program
        /// exits. Each VirtualKeyItem.KeyValue must be unique, otherwise SetVirtualKeySetting
        /// throws.
        /// </summary>
        public static readonly string DefaultFileName = "VirtualKeySetting.xml";

        /// <summary>
        /// プログラムが特権動作を要求する場合はtrue
        /// </summary>
        public bool RequireAdministratorPermission { get; set; }

        /// <summary>
        /// アイコン上のコンテキストメニュー
        /// </summary>
        public ContextMenuItem[] ContextMenuItems { get; set; }

        /// <summary>
        /// Virtual Keyから実行されるコマンドのリスト
        /// </summary>
        public VirtualKeyItem[] VirtualKeyItems { get; set; }
    }

    /// <summary>
    /// Virtual Keyから実行されるコマンドの定義用クラス
    /// </summary>
    public class VirtualKeyItem
    {
        /// <summary>
        /// Virtual Key
        /// </summary>
        public byte KeyValue { get; set; }

        /// <summary>
        /// Virtual Keyが押された場合に実行されるコマンド
        /// </summary>
        public EventAction Action { get; set; }
    }
}

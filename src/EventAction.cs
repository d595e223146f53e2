/*
 * Base for configurable actions performed by Run; XmlInclude lets XML settings name any of the
 * three subclasses.
 */
using System;
using System.Xml.Serialization;

namespace Gardenor.Client.VirtualKey
{
    /// <summary>
    /// Virtual keyのコマンドの機能定義用クラス
    /// </summary>
    [XmlInclude(typeof(WindowsMessage))]
    [XmlInclude(typeof(CommandLine))]
    [XmlInclude(typeof(KeyboardInput))]
    public abstract class EventAction
    {
        public abstract void Run(object obj, EventArgs args);
    }
}

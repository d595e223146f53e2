/*
 * Pairs a menu caption with the action that its click runs.
 */
using System;
using System.Xml.Serialization;


namespace Gardenor.Client.VirtualKey
{
    public sealed class ContextMenuItem
    {
        public string Text { get; set; }
        public EventAction Action { get; set; }
    }
}

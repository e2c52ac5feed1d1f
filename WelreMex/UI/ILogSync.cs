/*
 * Declares the events and methods for passing a time stamp or an updated ILogEntrySource between
 * UI parts; each one carries its sender.
 */
using WelreMex.Common;
using System;

namespace WelreMex.UI
{
    internal delegate void TimeStampSyncEvent(object sender, DateTime timeStamp);

    internal delegate void LogUpdatedEvent(object sender, ILogEntrySource source);

    internal interface ILogSync
    {
        event LogUpdatedEvent LogUpdated;

        event TimeStampSyncEvent TimeStampChanged;

        void Close(object sender);

        void Sync(object sender, DateTime timeStamp);

        void Update(object sender, ILogEntrySource source);
    }
}

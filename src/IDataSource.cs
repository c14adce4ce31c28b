/*
 * Serves as an abstract base for data objects that look up table data and announce their own
 * changes. DataService and EventService are located lazily and cached in static fields shared by
 * every subclass. FindData reads from the data service, and NotifyPropertyChanged sends an event
 * with this object as the sender.
 */
using System;
using DorroNo;
using Newtonsoft.Json;

[Serializable]
public abstract class IDataSource
{
    protected IDataSource()
    {
    }

    protected static DataService mDataService;

    protected static DataService dataService
    {
        get
        {
            // A null result from FindService is not cached, so the lookup is retried on the next
            // access.
            if (mDataService == null)
            {
                mDataService = XGameApp.FindService<DataService>();
            }

            return mDataService;
        }
    }

    protected static EventService mEventService;

    protected static EventService eventService
    {
        get
        {
            if (mEventService == null)
            {
                mEventService = XGameApp.FindService<EventService>();
            }

            return mEventService;
        }
    }

    protected T FindData<T>(int tid) where T : class
    {
        return dataService.Find<T>(tid);
    }

    protected void NotifyPropertyChanged(EventIDs eventID)
    {
        // Sends GameEventArgs.Empty rather than null when the caller has no arguments.
        NotifyPropertyChanged(eventID, GameEventArgs.Empty);
    }

    protected void NotifyPropertyChanged(EventIDs eventID, GameEventArgs args)
    {
        eventService.SendEvent(this, (int)eventID, args);
    }

    public override string ToString()
    {
        // Dumps the object as indented JSON through Newtonsoft, for logging or inspection.
        return JsonConvert.SerializeObject(this, Formatting.Indented);
    }
}

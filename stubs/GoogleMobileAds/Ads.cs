// Stand-in for the Google Mobile Ads plugin (GoogleMobileAds.Api): requests, sizes and event args.
using System;
using System.Collections.Generic;

namespace GoogleMobileAds.Api
{
    public class AdRequest
    {
        public class Builder
        {
            public AdRequest Build()
            {
                return new AdRequest();
            }
        }
    }

    /// <summary>Nothing is drawn, so the size is not kept.</summary>
    public class AdSize
    {
        public AdSize(int width, int height)
        {
        }
    }

    public class AdFailedToLoadEventArgs : EventArgs
    {
    }

    public class Reward : EventArgs
    {
    }
}

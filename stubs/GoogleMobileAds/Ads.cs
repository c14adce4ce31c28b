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

    public class AdSize
    {
        private readonly int m_width;
        private readonly int m_height;

        public AdSize(int width, int height)
        {
            m_width = width;
            m_height = height;
        }
    }

    public class AdFailedToLoadEventArgs : EventArgs
    {
    }

    public class Reward : EventArgs
    {
    }
}

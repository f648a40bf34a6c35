// Stand-in for the AggregationAdsSDK video-ad plug-in: no ad is ever available, so every Show reports an error to the listener.
using UnityEngine;

namespace AggregationAdsSDK
{
    public class AggregationVideoAd
    {
        public delegate void VideoAdListener(string msg, string blockid);

        private static VideoAdListener _listener;

        public static void InitSDK(string appId, string[] blockIds)
        {
            Debug.Log("AggregationVideoAd: init " + appId + " (" + blockIds.Length + " blocks); no ads are served here");
        }

        public static void SetVideoAdListener(VideoAdListener listener)
        {
            _listener = listener;
        }

        public static void Show(string blockId)
        {
            if (_listener != null) _listener("PlayVideoAdError", blockId);
        }
    }
}

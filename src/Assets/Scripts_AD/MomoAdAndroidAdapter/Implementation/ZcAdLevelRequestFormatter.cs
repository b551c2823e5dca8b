/*
 * Builds the POST request for the "level" endpoint on a given ad channel, sending only the base
 * formatter's standard key-value pairs.
 */
using System.Collections.Generic;

namespace LorvaTo.Client.Ad
{
    internal class ZcAdLevelRequestFormatter : ZcAdRequestFormatter
    {
        internal ZcAdLevelRequestFormatter(MomoAdChannel channel) : base(MomoHttpRequestType.Post, "level", channel)
        {
        }

        protected override KeyValuePair<string, string>[] GetKeyValuePairs(MomoRequest request)
        {
            return GetStandardValuePairs();
        }
    }
}

/*
 * Bit flags for Heyzap ads: None is zero and every other value is its own bit, so values combine
 * with bitwise OR.
 */
using System;

namespace Heyzap
{
    [Flags] 
	public enum HeyzapAdsFlags
    {
        None               = 0,
        NoAutoFetch        = 1 << 0,
        AdvertiserOnly     = 1 << 1
    }
}

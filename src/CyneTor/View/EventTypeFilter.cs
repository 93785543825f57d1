/*
 * Flag filter in which DAILY is 1, SPECIAL sets bits 1–5 (2+4+8+16+32 = 62), and ALL is 63.
 */
namespace CyneTor.View
{
  using System;

  [Flags]
  public enum EventTypeFilter
  {
    DAILY = 1 << 0,
    SPECIAL = 1 << 1 | 1 << 2 | 1 << 3 | 1 << 4 | 1 << 5,
    ALL = DAILY | SPECIAL
  }
}

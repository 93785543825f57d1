/*
 * Combinable flags 1, 2 and 4. ALL is int.MaxValue, which sets bits 0–30 and so contains every
 * flag.
 */
namespace CyneTor.Type.Enum
{
  using System;
  
  [Flags]
  public enum SoldierStatusEnum
  {
    BASIC = 1 << 0,
    ELITE = 1 << 1,
    BOSS = 1 << 2,
    
    ALL = int.MaxValue
  }
}

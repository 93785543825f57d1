/*
 * Logger exposing integer masks, an AbstractLog signal, and AddLog for new entries.
 */
namespace CyneTor.Type
{
  using System;
  using Signal;
  
  public interface ILogger
  {
    int[] masks { get; }
    Signal<AbstractLog> signalTriggered { get; }

    void AddLog(AbstractLog log);
  }
}

/*
 * Entry with integer classifiers, a settable isStashed flag, and a classifier check.
 */
namespace CyneTor.Type
{
  using System;
  
  public interface IEntry
  {
    int[] classifiers { get; }
    Boolean isStashed { get; set; }
    
    Boolean HasClassifier(int classifier);
  }
}

/*
 * Pairs a Guid identifier with a func string; both properties are settable.
 */
using System;

namespace ObroRel
{
  public class StoredItem
  {
    public Guid Id { get; set; }

    public string func { get; set; }

    public StoredItem()
    {
    }
  }
}

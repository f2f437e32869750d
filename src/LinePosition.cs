/*
 * Supplies a fixed list of line positions, each pairing an Id with a description fetched from
 * resources by key.
 */
using System.Collections.Generic;
using RsrcMngr;

namespace ObroRel
{
  public class LinePosition
  {
    /// <summary>
    /// Builds a new list on each call, holding Ids 1 to 3 in order.
    /// </summary>
    public static List<LinePosition> GetLinePositions() {
      List<LinePosition> linePositions = new List<LinePosition>();
      linePositions.Add(new LinePosition(){Id =1, Descr = ResourceMngr.rsrcGetMessage("Left")});
      linePositions.Add(new LinePosition() { Id = 2, Descr = ResourceMngr.rsrcGetMessage("Right") });
      linePositions.Add(new LinePosition() { Id = 3, Descr = ResourceMngr.rsrcGetMessage("Middle") });
      return linePositions;
    }
    public int Id { get; set; }
    public string Descr { get; set; }  
  }  
}

/*
 * Declares aceIntfcNU, a class with no members and no behavior.
 */
using ObroRel.Project;
using HostServices;
using ILVSLib;

namespace ObroRel.InterfacesToApps
{
   public class aceIntfcNU
    {
    }
}

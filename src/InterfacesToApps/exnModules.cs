namespace ObroRel.InterfacesToApps
{
    // Modules named in the parameters passed to a host application
    public enum exnModules
    {
        exnModExtraxion
    }
}

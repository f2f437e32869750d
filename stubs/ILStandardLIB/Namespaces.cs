// Stands in for the namespaces of ILStandardLIB (the maker's low-level library) that the code names only in using lines.
namespace ILStandardLIB.Imaging { }
namespace ILStandardLIB.Math { }
namespace ILStandardLIB.Projects { }
namespace ILStandardLIB.exnFileProperties { }

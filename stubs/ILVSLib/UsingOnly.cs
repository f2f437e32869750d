// Stands in for parts of the maker's ILVS libraries that the code names only in `using` lines: empty namespaces.
namespace ilvsvdr { }
namespace ilLibDB { }
namespace ilGridView { }
namespace ilDrawingVSLib { }
namespace ILVSCore { }

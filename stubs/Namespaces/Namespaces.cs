// Placeholder for a namespace that src/ only imports with `using` and never references a type of (SimpleJSON): it only needs to exist.
namespace SimpleJSON
{
	internal class ImportedNamespacePlaceholder
	{
	}
}

// Placeholders for namespaces that src/ only imports with `using` and never references a type of (SimpleJSON, Postbox.Foundation.Types.Singleton, EventReporting, TranslationSpace): each only needs to exist.
namespace SimpleJSON
{
	internal class ImportedNamespacePlaceholder
	{
	}
}

namespace Postbox.Foundation.Types.Singleton
{
	internal class ImportedNamespacePlaceholder
	{
	}
}

namespace EventReporting
{
	internal class ImportedNamespacePlaceholder
	{
	}
}

namespace TranslationSpace
{
	internal class ImportedNamespacePlaceholder
	{
	}
}

// Namespaces that first-commit files of the party part name in a using line but take no member from.

namespace SimpleJson { }	// CatalogItemOption

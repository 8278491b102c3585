// Stands in for the Java class com.dormetecllc.fastlinedormetec.InAppTransactionDataAccessHelper: the same transaction store as the com.ralvalix one.
namespace com.dormetecllc.fastlinedormetec
{
	public class InAppTransactionDataAccessHelper : com.ralvalix.fastlinedormetec.InAppTransactionDataAccessHelper
	{
	}
}

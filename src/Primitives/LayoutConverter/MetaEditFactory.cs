/*
 * Returns a fresh converter instance on each call, either a TextEditConverter or an
 * ElementEditConverter, typed only as IMetaEditConverter.
 */
namespace MovieMaker.PropertyEditModule.Primitives.LayoutConverter
{
    class MetaEditFactory
    {
        internal static IMetaEditConverter CreateTextMetaEdit()
        {
            return new TextEditConverter();
        }
        internal static IMetaEditConverter CreateElementMetaEdit()
        {
            return new ElementEditConverter();
        }
    }
}

/*
 * Declares a Mine type that holds no data; its constructor does nothing.
 */
namespace CaracolesCombate
{
    class Mine
    {
        public Mine()
        {
        }
    }
}

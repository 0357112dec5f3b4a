/*
 * Declares a class with one private async method whose body is empty.
 */
using System.Threading.Tasks;

namespace ZaldaTix.Shared.ImportExport
{
    public class DataPrepare
    {
        private async Task CreateEmptyDbFile()
        {
        }
    }
}

/*
 * Concrete, instantiable form of the abstract account journal contract, adding no members.
 */
using ZaldaTix.Shared.Data.Models;


namespace ZaldaTix.Shared.Contract.Models
{
    public class AccountJournalContract : AccountJournalBaseContract
    {
    }
}

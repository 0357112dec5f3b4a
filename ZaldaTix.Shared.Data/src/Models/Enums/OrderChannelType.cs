/*
 * InHouse is 0 and is the default; ThirdParty is 1.
 */
namespace ZaldaTix.Shared.Data.Models.Enums
{
    public enum OrderChannelType
    {
        InHouse,
        ThirdParty
    }
}

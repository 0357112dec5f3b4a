/*
 * Carries the editable name and note of an account type, with a MapTo attribute naming AccountType
 * as its target.
 */
using System.Linq.Expressions;
using AutoMapper;
using Newtonsoft.Json;
using ZaldaTix.Shared.Data.Models;
using ZaldaTix.Shared.Data.Models.Enums;
using AutoMapper.QueryableExtensions;

namespace ZaldaTix.Shared.Contract.Models
{
    [MapTo(typeof(AccountType))]
    public class AccountTypeUpdateContract
    {
        public string Name { get; set; }
        public string Note { get; set; }
    }
}

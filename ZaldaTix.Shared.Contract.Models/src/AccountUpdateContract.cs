/*
 * Carries the fields a caller may change on an account, including the account type it belongs to,
 * and names Account as its MapTo target.
 */
using System;
using System.Linq.Expressions;
using AutoMapper;
using Newtonsoft.Json;
using ZaldaTix.Shared.Data.Models;
using ZaldaTix.Shared.Data.Models.Enums;
using AutoMapper.QueryableExtensions;

namespace ZaldaTix.Shared.Contract.Models
{
    [MapTo(typeof(Account))]
    public class AccountUpdateContract
    {
        public Guid AccountTypeID { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        public string Code { get; set; }
    }
}

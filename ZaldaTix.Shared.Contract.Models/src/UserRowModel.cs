/*
 * Row views of users and roles, mapped from ApplicationUser and ApplicationRole. Each user row
 * carries an ID, user name, first and last names, an active flag and its roles as role rows.
 */
using System;
using System.Collections.Generic;
using AutoMapper;
using ZaldaTix.Shared.Data.Models;

namespace ZaldaTix.Shared.Contract.Models
{
    [MapFrom(typeof(ApplicationUser))]
    public class UserRowModel : BaseContract
    {
        public Guid Id { get; set; }
        public string UserName { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public bool Active { get; set; }
        public List<UserRoleRowModel> Roles { get; set; }

    }

    [MapFrom(typeof(ApplicationRole))]
    public class UserRoleRowModel : BaseContract
    {
        public Guid Id { get; set; }
        public string Name { get; set; }
    }
}

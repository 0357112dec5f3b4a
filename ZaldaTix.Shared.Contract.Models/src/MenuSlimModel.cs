/*
 * Slim menu view with ID, name and whether the menu is user-defined, tagged MapFrom Menu.
 */
using System;
using AutoMapper;
using Newtonsoft.Json;
using ZaldaTix.Shared.Data.Models;

namespace ZaldaTix.Shared.Contract.Models
{
    [MapFrom(typeof(Menu))]
    public class MenuSlimModel : BaseContract
    {
        public Guid MenuID { get; set; }
        public string Name { get; set; }
        public bool IsUserDefinedMenu { get; set; }
    }
}

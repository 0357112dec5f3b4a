/*
 * Defines a fixed catalog of permission codes as string constants and a lazily built, shared list
 * that pairs each code with descriptions and a module name. The two implicit conversions join
 * them: an entry can be passed wherever a string is expected, and a string code is turned back
 * into its entry by searching that list.
 */
using System.Collections.Generic;
using System.Linq;

namespace ZaldaTix.Shared.Data
{
    /// <summary>
    /// Permission codes take the form "MODULE|ACTION". An asterisk stands for all modules or all
    /// actions.
    /// </summary>
    public sealed class ModuleActionPermission
    {
        /// <summary>
        /// ACTION_ALL is a bare asterisk rather than a MODULE|ACTION pair, and no list entry
        /// carries it, so converting it to ModuleActionPermission gives null; the full wildcard
        /// entry is ALL_ALL.
        /// </summary>
        public const string ACTION_ALL = "*";
        public const string ALL_ALL = "*|*";
        public const string SALE_SALE = "SALES|SALE";
        public const string SALE_VOID = "SALES|VOID";
        public const string SALE_DISCOUNT = "SALES|DISCOUNT";
        public const string SALE_SERVICE_CHARGE = "SALES|SERVICE_CHARGE";
        public const string SYSTEM_SETUP_UPDATE = "SYSTEM_SETUP|UPDATE";
        public const string ORDER_ORDER = "ORDER|ORDER";
        public const string ORDER_CANCEL = "ORDER|CANCEL";
        
        public const string MANAGE_LOCATION_ROLE = "SYSTEM_SETUP|MANAGE_LOCATION_ROLE";
        public const string MANAGE_COMPANY_ROLE = "SYSTEM_SETUP|MANAGE_COMPANY_ROLE";
        public const string MANAGE_ROLE_PERMISSION = "SYSTEM_SETUP|MANAGE_ROLE_PERMISSION";       
        public const string POS_SETUP_MENU = "POS_SETUP|MANAGE_MENUS";
        public const string POS_SETUP_SALES_PROCESSING = "POS_SETUP|MANAGE_SALES_PROCESSING";
        public const string POS_SETUP_VOID_COMP_REASONS = "POS_SETUP|MANAGE_VOID_COMP_REASONS";
        public const string POS_SETUP_TABLE_LAYOUT = "POS_SETUP|MANAGE_TABLE_LAYOUT";
        public const string REPORT_DAILY_SALE = "REPORT|READ_DAILY_SALE";
        /// <summary>
        /// Lookup goes by the string value, not the constant name, so this entry is found through
        /// "REPORT|READ_SHIFT_REPORT".
        /// </summary>
        public const string REPORT_SALES_PROCESSING = "REPORT|READ_SHIFT_REPORT";
        public const string SETUP_LOCATION = "SYSTEM_SETUP|SETUP_LOCATION";
        public const string SETUP_COMPANY = "SYSTEM_SETUP|SETUP_COMPANY";

        /// <summary>
        /// Static, so one list is shared by every caller; null means it has not been built yet.
        /// </summary>
        private static IEnumerable<ModuleActionPermission> _allModules = null;

        public static IEnumerable<ModuleActionPermission> AllModuleActionPermissions
        {
            get
            {
                // The list is built on first read and then reused.
                if (_allModules == null)
                {
                    // Only codes listed here can be resolved from strings. The wildcard entry is
                    // the one with no module name; every other entry names a display module, and
                    // most leave both descriptions empty.
                    _allModules = new List<ModuleActionPermission>()
                    {
                        new ModuleActionPermission(ALL_ALL, "all access", "all access", null),
                        new ModuleActionPermission(SALE_SALE, "", "", "Sales"),
                        new ModuleActionPermission(SALE_VOID, "", "", "Sales"),
                        new ModuleActionPermission(SALE_DISCOUNT, "", "", "Sales"),
                        new ModuleActionPermission(SALE_SERVICE_CHARGE, "", "", "Sales"),
                        new ModuleActionPermission(ORDER_ORDER, "", "", "Order"),
                        new ModuleActionPermission(ORDER_CANCEL, "", "", "Order"),
                        new ModuleActionPermission(SYSTEM_SETUP_UPDATE,"", "The action allowing system setup of the accounting system.", "System Setup"),
                        new ModuleActionPermission(MANAGE_LOCATION_ROLE,"", "", "Manage Location Role"),
                        new ModuleActionPermission(MANAGE_COMPANY_ROLE,"", "", "Manage Company Role"),
                        new ModuleActionPermission(MANAGE_ROLE_PERMISSION,"", "", "Manage Role Permission"),
                        new ModuleActionPermission(POS_SETUP_MENU,"", "", "POS Setup"),
                        new ModuleActionPermission(POS_SETUP_SALES_PROCESSING,"", "", "POS Setup"),
                        new ModuleActionPermission(POS_SETUP_VOID_COMP_REASONS,"", "", "POS Setup"),
                        new ModuleActionPermission(POS_SETUP_TABLE_LAYOUT,"", "", "POS Setup"),
                        new ModuleActionPermission(REPORT_DAILY_SALE,"", "", "Report"),
                        new ModuleActionPermission(REPORT_SALES_PROCESSING,"", "", "Report"),
                        new ModuleActionPermission(SETUP_COMPANY,"", "", "Manage Company"),
                        new ModuleActionPermission(SETUP_LOCATION,"", "", "Manage Location")
                    };
                }
                return _allModules;
            }
        }

        /// <summary>
        /// Instances made here are not added to the shared list, so converting their code back
        /// yields the list's entry for that code, or null.
        /// </summary>
        public ModuleActionPermission(string code, string shortDesc, string desc, string moduleName)
        {
            this.Code = code;
            this.ShortDesc = shortDesc;
            this.Description = desc;
            this.ModuleName = moduleName;
        }

        /// <summary>
        /// The setters are private and only the constructor assigns them, so an entry does not
        /// change after creation.
        /// </summary>
        public string Code { get; private set; }
        public string ShortDesc { get; private set; }
        public string Description { get; private set; }

        public string ModuleName { get; private set; }

        /// <summary>
        /// Reading op.Code throws NullReferenceException for a null entry. Both conversions compare
        /// codes with ordinal, case-sensitive string equality: "SALES|VOID" yields the Sales entry
        /// and converts back to the same string, while "sales|void" yields null.
        /// </summary>
        public static implicit operator string(ModuleActionPermission op) => op.Code;

        /// <summary>
        /// Codes must be unique within the list, because SingleOrDefault throws if two entries
        /// share a code. An unknown code gives null.
        /// </summary>
        public static implicit operator ModuleActionPermission(string code) => AllModuleActionPermissions.SingleOrDefault(c => c.Code == code);
    }
}

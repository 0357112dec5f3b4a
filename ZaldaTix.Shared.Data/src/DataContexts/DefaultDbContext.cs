/*
 * Defines the application's Entity Framework Core context on top of ASP.NET Core Identity with
 * Guid keys, and exposes one DbSet per domain table. OnModelCreating maps Fulfillment subtypes
 * into one table, adds unique indexes and the user-role links, then renames every root table,
 * column, key, foreign key and index through ToSnakeCase and adds a global IsDeleted filter. Every
 * save path stamps CreatedOn/LastModifiedOn on EntityBase entries. SaveChanges and
 * SaveChangesAsync also hand tenant-entity changes to the DbContextEventListener before the write
 * and, keyed by a per-save Guid, notify it again after the write without waiting. The
 * WithoutDataSync variants skip the listener, and subclasses supply the tenant id and ChangedBy
 * values.
 */
#region Imports
using Microsoft.AspNetCore.Identity;
using Microsoft.AspNetCore.Identity.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.ChangeTracking;
using Microsoft.EntityFrameworkCore.Metadata;
using ZaldaTix.Shared.Data.Extensions;
using ZaldaTix.Shared.Data.Models;
using ZaldaTix.Shared.Data.Models.Enums;
using System;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.Linq.Expressions;
using System.Threading;
using System.Threading.Tasks;
#endregion

namespace ZaldaTix.Shared.Data.DataContexts
{
    /// <summary>
    /// Identity is closed over the custom user, role, user-role and user-login types, with Guid as
    /// every key type, so Identity's own tables and these custom ones share one key type.
    /// </summary>
    public class DefaultDbContext : IdentityDbContext<ApplicationUser, ApplicationRole, Guid, IdentityUserClaim<Guid>,
        ApplicationUserRole, ApplicationUserLogin, IdentityRoleClaim<Guid>, IdentityUserToken<Guid> >
    {
        /// <summary>
        /// Gates both listener calls. When false, SaveChanges and SaveChangesAsync still stamp
        /// timestamps and write, but the listener sees neither the pre-save change set nor the
        /// post-save id.
        /// </summary>
        public bool EnableSaveChangeEvent { get; set; } = true;
        /// <summary>
        /// Receives the change set and this context before the database write, then only the save's
        /// Guid after the write.
        /// </summary>
        protected readonly DbContextEventListener _dbContextEventListener;
        /// <summary>
        /// The typed options overload is the one dependency injection resolves for this exact
        /// context type.
        /// </summary>
        public DefaultDbContext(DbContextOptions<DefaultDbContext> options, DbContextEventListener dbContextEventListener) : base(options)
        {
            _dbContextEventListener = dbContextEventListener;
        }
        /// <summary>
        /// Accepts untyped options so a derived context can pass its own
        /// DbContextOptions&lt;TDerived&gt; through to the same base setup.
        /// </summary>
        protected DefaultDbContext(DbContextOptions options, DbContextEventListener dbContextEventListener) : base(options)
        {
            _dbContextEventListener = dbContextEventListener;
        }

        /// <summary>
        /// These sets map the same entity types that Identity's inherited Users and Roles sets map,
        /// giving a second query entry point over the same tables.
        /// </summary>
        public DbSet<ApplicationUser> ApplicationUsers { get; set; }
        public DbSet<ApplicationRole> ApplicationRoles { get; set; }
        public DbSet<Company> Companies { get; set; }
        public DbSet<CompanyFinancialConfig> CompanyFinancialConfigurations { get; set; }
        public DbSet<Location> Locations { get; set; }
        public DbSet<ReservationRules> ReservationRules { get; set; }
        public DbSet<ReservationStatus> ReservationStatus { get; set; }
        public DbSet<UOM> UOM { get; set; }
        public DbSet<ItemUnit> ItemUnits { get; set; }
        public DbSet<Account> Accounts { get; set; }
        public DbSet<AccountType> AccountType { get; set; }
        public DbSet<AccountJournal> AccountJournal { get; set; }
        public DbSet<Invoice> Invoices { get; set; }
        public DbSet<InvoiceLineItemDetails> InvoiceLineItemDetails { get; set; }
        public DbSet<InvoiceSource> InvoiceSources { get; set; }
        public DbSet<Fulfillment> Fulfillments { get; set; }
        public DbSet<DeliveryModifier> DeliveryModifiers { get; set; }
        public DbSet<DeliveryMethod> DeliveryMethods { get; set; }
        public DbSet<Currency> Currencies { get; set; }
        public DbSet<Payment> Payments { get; set; }
        public DbSet<SalesJournal> SalesJournal { get; set; }
        public DbSet<SalesJournalDetails> SalesJournalDetails { get; set; }
        public DbSet<Item> Items { get; set; }
        public DbSet<LocationItem> LocationItems { get; set; }
        public DbSet<ItemCategory> ItemCategories { get; set; }
        public DbSet<LocationItemCategory> LocationItemCategories { get; set; }
        public DbSet<InventoryHistory> InventoryHistory { get; set; }
        public DbSet<SystemInterface> Interfaces { get; set; }
        public DbSet<Menu> Menus { get; set; }
        public DbSet<MenuItem> MenuItems { get; set; }
        public DbSet<Module> Modules { get; set; }
        public DbSet<ModuleCategory> ModuleCategories { get; set; }
        public DbSet<ModuleAction> ModuleActions { get; set; }
        /// <summary>
        /// Qualified with Models because System is imported and System.Version would otherwise be
        /// ambiguous.
        /// </summary>
        public DbSet<Models.Version> Version { get; set; }
        public DbSet<Session> Sessions { get; set; }
        public DbSet<Order> Orders { get; set; }
        public DbSet<PurchaseOrder> PurchaseOrders { get; set; }
        public DbSet<NotificationConfig> CustomerNotificationPreferences { get; set; }
        public DbSet<NotificationType> NotificationTypes { get; set; }
        public DbSet<Notification> Notifications { get; set; }
        public DbSet<LocationTimePeriod> LocationTimePeriods { get; set; }
        public DbSet<LocationTimeScheduleDaysOfWeek> LocationTimeScheduleDaysOfWeeks { get; set; }
        public DbSet<LocationTimeScheduleHour> LocationTimeScheduleHours { get; set; }
        public DbSet<Reminder> Reminders { get; set; }
        public DbSet<Customer> Customers { get; set; }
        public DbSet<CustomerAddress> CustomerAddresses { get; set; }
        public DbSet<Vendor> Vendors { get; set; }
        public DbSet<VendorAddress> VendorAddresses { get; set; }
        public DbSet<LoyaltyProgram> LoyaltyPrograms { get; set; }
        public DbSet<LoyaltyReward> LoyaltyRewards { get; set; }
        public DbSet<LoyaltyEnrollment> LoyaltyEnrollments { get; set; }
        public DbSet<LoyaltyTransactions> LoyaltyTransactions { get; set; }
        public DbSet<Tax> Taxes { get; set; }
        public DbSet<Address> Addresses { get; set; }
        public DbSet<Country> Countries { get; set; }
        public DbSet<TimeZoneInformation> TimeZoneInformations { get; set; }
        public DbSet<UnsellableDuration> UnsellableDurations { get; set; }
        public DbSet<UserPermission> UserPermissions { get; set; }
        public DbSet<RolePermission> RolePermissions { get; set; }
        public DbSet<Employee> Employees { get; set; }
        public DbSet<EmployeeAddress> EmployeeAddresses { get; set; }
        public DbSet<ModifierGroup> ModifierGroups { get; set; }
        public DbSet<SubModifierGroup> SubModifierGroups { get; set; }
        public DbSet<ModifierOption> ModifierOptions { get; set; }
        public DbSet<LocationModifierOption> LocationModifierOptions { get; set; }
        public DbSet<ItemCategoryModifier> ItemCategoryModifiers { get; set; }
        public DbSet<ModifierOptionModifier> ModifierOptionModifiers { get; set; }
        public DbSet<ItemModifier> ItemModifiers { get; set; }
        public DbSet<ComboChoiceItem> ComboChoiceItems { get; set; }
        public DbSet<LocationComboChoiceItem> LocationComboChoiceItems { get; set; }
        public DbSet<ComboChoiceItemVariantOption> ComboChoiceItemVariantOptions { get; set; }
        public DbSet<LocationComboChoiceItemVariantOption> LocationComboChoiceItemVariantOptions { get; set; }
        public DbSet<ItemVariantGroup> ItemVariantGroups { get; set; }
        public DbSet<ItemVariantGroupOption> ItemVariantGroupOptions { get; set; }
        public DbSet<LocationItemVariantGroupOption> LocationItemVariantGroupOptions { get; set; }
        public DbSet<VariantGroup> VariantGroups { get; set; }
        public DbSet<VariantOption> VariantOptions { get; set; }
        public DbSet<VariantOptionModifier> VariantOptionModifiers { get; set; }
        public DbSet<SessionStatus> SessionStatus { get; set; }
        public DbSet<UOMClass> UOMClass { get; set; }
        public DbSet<Client> Clients { get; set; }
        public DbSet<TenantIdentifier> TenantIdentifiers { get; set; }
        public DbSet<DataChangeSyncStatus> DataChangeSyncStatuses { get; set; }
        public DbSet<InventoryAdjustment> InventoryAdjustments { get; set; }
        public DbSet<InventoryAdjustmentLine> InventoryAdjustmentLines { get; set; }
        public DbSet<OrderLine> OrderLines { get; set; }
        public DbSet<OrderLineTaxComponent> OrderLineTaxComponents { get; set; }
        public DbSet<PaymentType> PaymentTypes { get; set; }
        public DbSet<CountryPaymentType> CountryPaymentTypes { get; set; }
        public DbSet<OrderFulfillmentType> OrderFulfillmentTypes { get; set; }
        public DbSet<OrderChannel> OrderChannels { get; set; }
        public DbSet<CountryOrderChannel> CountryOrderChannels { get; set; }
        public DbSet<ExternalDeliveryProvider> ExternalDeliveryProviders { get; set; }
        public DbSet<UserPreference> UserPreferences { get; set; }
        public DbSet<OperationalSetting> OperationalSettings { get; set; }
        public DbSet<TimeClockSetting> TimeClockSettings { get; set; }
        public DbSet<TimeClock> TimeClocks { get; set; }
        public DbSet<LocationOrderFulfillmentType> LocationOrderFulfillmentTypes { get; set; }
        public DbSet<ComboChoice> ComboChoices { get; set; }
        public DbSet<ItemOrderChannel> ItemOrderChannels { get; set; }
        public DbSet<Printer> Printers { get; set; }
        public DbSet<LocationSetups> LocationSetups { get; set; }
        public DbSet<OrderLineStatusLog> OrderLineStatusLogs { get; set; }
        public DbSet<OrderLineModifier> OrderLineModifiers { get; set; }
        public DbSet<OrderLineComboVariantOption> OrderLineComboVariantOptions { get; set; }
        public DbSet<OrderStatusLog> OrderStatusLogs { get; set; }
        public DbSet<OrderPaymentStatusLog> orderPaymentStatusLogs { get; set; }
        public DbSet<UserPin> UserPins { get; set; }
        public DbSet<Discount> Discounts { get; set; }
        public DbSet<DiscountItem> DiscountItems { get; set; }
        public DbSet<DiscountItemCategory> DiscountItemCategories { get; set; }
        public DbSet<DiscountOrderChannel> DiscountOrderChannels { get; set; }
        public DbSet<DiscountOrderFulfillmentType> DiscountOrderFulfillmentTypes { get; set; }
        public DbSet<OrderDiscount> OrderDiscounts { get; set; }
        public DbSet<OrderLineDiscount> OrderLineDiscounts { get; set; }
        public DbSet<LocationDiscount> LocationDiscounts { get; set; }
        public DbSet<PaymentSetting> PaymentSettings { get; set; }
        public DbSet<Receipt> Receipts { get; set; }
        public DbSet<PosTerminal> PosTerminals { get; set; }
        public DbSet<PosTerminalMenu> PosTerminalMenus { get; set; }
        public DbSet<VoidCompReason> VoidReasons { get; set; }
        public DbSet<ServiceChargeSetting> ServiceChargeSettings { get; set; }
        public DbSet<OrderServiceChargeTaxComponent> orderServiceChargeTaxComponents { get; set; }
        public DbSet<ServiceChargeOrderFulfillmentType> ServiceChargeOrderFulfillmentType { get; set; }



        protected override void OnModelCreating(ModelBuilder modelBuilder)
        {
            // Must run first so that Identity's mapping exists before the overrides below and
            // before the snake-case pass renames Identity's tables too.
            base.OnModelCreating(modelBuilder);

            // Table-per-hierarchy mapping: all fulfillments share one table and the
            // FulfillmentType column picks the CLR type when rows are read. DELIVERY_EXTERNAL
            // loads as DeliveryFulfillment and DELIVERY_INTERNAL as TableServiceFulfillment.
            modelBuilder.Entity<Fulfillment>().ToTable("Fulfillments").HasDiscriminator<FulfillmentType>(b => b.FulfillmentType)
                .HasValue<DeliveryFulfillment>(FulfillmentType.DELIVERY_EXTERNAL)
                .HasValue<TableServiceFulfillment>(FulfillmentType.DELIVERY_INTERNAL);

            // Each unique index makes the database reject a second row with the same value, so
            // inserts with a duplicate UOM symbol, currency label, name or token key fail at
            // SaveChanges.
            modelBuilder.Entity<UOM>().HasIndex(s => s.Symbol).IsUnique(true);
            modelBuilder.Entity<ModuleCategory>().HasIndex(s => s.Name).IsUnique();
            modelBuilder.Entity<Module>().HasIndex(s => s.Name).IsUnique();
            modelBuilder.Entity<DeliveryMethod>().HasIndex(s => s.Name).IsUnique();
            modelBuilder.Entity<Currency>().HasIndex(u => u.Label).IsUnique(true);
            // A unique AddressID means an Address row can be linked from at most one
            // CustomerAddress. The employee and vendor link tables below keep the same rule, each
            // within its own table.
            modelBuilder.Entity<CustomerAddress>().HasIndex(b => b.AddressID).IsUnique(true);
            modelBuilder.Entity<EmployeeAddress>().HasIndex(b => b.AddressID).IsUnique(true);
            modelBuilder.Entity<VendorAddress>().HasIndex(b => b.AddressID).IsUnique(true);
            // Name and Code carry separate unique indexes, so two countries may not share either
            // value on its own.
            modelBuilder.Entity<Country>().HasIndex(u => u.Name).IsUnique(true);
            modelBuilder.Entity<Country>().HasIndex(u => u.Code).IsUnique(true);
            modelBuilder.Entity<Client>().HasIndex(c => c.TokenKey).IsUnique(true);

          

            #region User and user role
            // Each Role can have many entries in the UserRole join table
            modelBuilder.Entity<ApplicationRole>()
                .HasMany(role => role.UserRoles)
                .WithOne(e => e.Role)
                .HasForeignKey(userRole => userRole.RoleId)
                .IsRequired()
                .OnDelete(DeleteBehavior.Cascade);

            // Each User can have many entries in the UserRole join table
            modelBuilder.Entity<ApplicationUser>()
                .HasMany(user => user.UserRoles)
                .WithOne(e => e.User)
                .HasForeignKey(userRole => userRole.UserId)
                .IsRequired()
                .OnDelete(DeleteBehavior.Cascade);

            #endregion


            // Registered without extra configuration; its mapping comes from conventions and
            // attributes.
            modelBuilder.Entity<Printer>();

            modelBuilder.Entity<LocationSetups>();

            #region  Snake_Case

            // Runs after all configuration above so that the key, foreign key and index names
            // generated for it already exist when they are rewritten. For example, Identity's
            // "AspNetUserRoles" loses its "AspNet" prefix to become "UserRoles" before ToSnakeCase
            // is applied.
            foreach (var entity in modelBuilder.Model.GetEntityTypes())
            {
                // Derived types such as DeliveryFulfillment share their root's table, so only root
                // types are renamed here.
                if (entity.BaseType != null) continue;

                entity.SetTableName(entity.GetTableName().Replace("AspNet", "").ToSnakeCase());

                foreach (var property in entity.GetProperties())
                {
                    // The new column name is built from the CLR property name. Any column name set
                    // earlier in configuration is therefore replaced.
                    property.SetColumnName(property.Name.ToSnakeCase());
                }

                // Rewrites primary and alternate key constraint names.
                foreach (var key in entity.GetKeys())
                    key.SetName(key.GetName().ToSnakeCase());

                // Rewrites foreign key constraint names, including those of the cascade user-role
                // relationships configured above.
                foreach (var key in entity.GetForeignKeys())
                    key.SetConstraintName(key.GetConstraintName().ToSnakeCase());

                foreach (var index in entity.GetIndexes())
                    index.SetDatabaseName(index.GetDatabaseName().ToSnakeCase());

                foreach (var index in entity.GetIndexes())
                    index.SetDatabaseName(index.GetDatabaseName().ToSnakeCase());
            }

            #endregion


            #region Filters

            //Sweep Deleted
            modelBuilder.ApplyGlobalFilters<bool?>("IsDeleted", true, GlobalFilterExtension.FilterOperation.NotEqual);


            #endregion
        }




        /// <summary>
        /// Turns a Guid array into the object array that FindAsync expects, keeping the caller's
        /// order, which must match the entity's key property order. For example, a length of 2
        /// becomes FindAsync(entityType, {keys[0], keys[1]}). The result is the tracked or loaded
        /// entity, or null when no row matches.
        /// </summary>
        public async Task<object> FindAsyncWithKeysObject (Type entityType, Guid[] keys)
        {
            if (keys.Length == 1)
                return await FindAsync(entityType, new object[] { keys[0] });
            else if (keys.Length == 2)
                return await FindAsync(entityType, new object[] { keys[0], keys[1] });
            else if (keys.Length == 3)
                return await FindAsync(entityType, new object[] { keys[0], keys[1], keys[2] });
            else if (keys.Length == 4)
                return await FindAsync(entityType, new object[] { keys[0], keys[1], keys[2], keys[3] });
            else if (keys.Length == 5)
                return await FindAsync(entityType, new object[] { keys[0], keys[1], keys[2], keys[3], keys[4] });
            else if (keys.Length == 6)
                return await FindAsync(entityType, new object[] { keys[0], keys[1], keys[2], keys[3], keys[4], keys[5] });

            // Reached when keys is empty or has more than six values.
            throw new NotSupportedException("Do not support composite keys more than 6");
        }

        /// <summary>
        /// Lists the Identity claim, login, role-claim and token types plus SessionStatus. A new
        /// array is built on each read, and derived contexts can override the list.
        /// </summary>
        protected virtual Type[] IgnoreDataReplicationEntities
        {
            get
            {
                return new Type[] { typeof(IdentityUserClaim<Guid>), typeof(IdentityUserLogin<Guid>), typeof(IdentityRoleClaim<Guid>), typeof(IdentityUserToken<Guid>),typeof(SessionStatus) };
            }
        }



        /// <summary>
        /// The order matters here. The change set is captured first, while entries still show
        /// Added, Modified or Deleted, because accepting changes after the write resets those
        /// states. Timestamps are stamped next and the write happens last. If the write throws, the
        /// exception reaches the caller and SavedChanges never runs. The returned count is the one
        /// the base save reports.
        /// </summary>
        public override int SaveChanges(bool acceptAllChangesOnSuccess)
        {

            // This id pairs the listener's pre-save call with its post-save call for the same
            // write.
            var saveChangeID = Guid.NewGuid();
            SavingChanges(saveChangeID);
            SweepDataOnSave();
            var response = base.SaveChanges(acceptAllChangesOnSuccess);

            // The post-save notification runs on the thread pool and is not awaited. The caller
            // gets the count before the listener finishes, and exceptions thrown inside it do not
            // reach the caller.
            Task.Run(async () =>
            {
                await SavedChanges(saveChangeID);
                Console.WriteLine("Complete SaveChanges");
            });

            return response;
        }

        /// <summary>
        /// Bypasses the listener whatever EnableSaveChangeEvent says, but still stamps CreatedOn
        /// and LastModifiedOn.
        /// </summary>
        public int SaveChangesWithoutDataSync(bool acceptAllChangesOnSuccess = true)
        {
            SweepDataOnSave();
            return base.SaveChanges(acceptAllChangesOnSuccess);
        }

        /// <summary>
        /// Same sequence as SaveChanges, except the write is awaited. SavedChanges is started but
        /// not awaited, and the continuation runs whether that task succeeds or faults.
        /// </summary>
        public override async Task<int> SaveChangesAsync(bool acceptAllChangesOnSuccess, CancellationToken cancellationToken = default)
        {
            var saveChangeID = Guid.NewGuid();
            SavingChanges(saveChangeID);
            SweepDataOnSave();
            var response = await base.SaveChangesAsync(acceptAllChangesOnSuccess, cancellationToken);
            SavedChanges(saveChangeID).ContinueWith(_ =>
            {
                Console.WriteLine("Complete SaveChangesAsync");
            });

            return response;
        }

        /// <summary>
        /// Returns the base task directly, so the caller awaits the write itself; no listener is
        /// involved.
        /// </summary>
        public Task<int> SaveChangesAsyncWithoutDataSync(bool acceptAllChangesOnSuccess = true, CancellationToken cancellationToken = default)
        {
            SweepDataOnSave();
            return base.SaveChangesAsync(acceptAllChangesOnSuccess, cancellationToken);

        }



        /// <summary>
        /// Touches only EntityBase entries that are Added or Modified; deleted and unchanged
        /// entries keep their timestamps. Reading Entries() runs change detection, and the save
        /// that follows detects these property writes as part of the update.
        /// </summary>
        private void SweepDataOnSave()
        {
            foreach (var entry in ChangeTracker.Entries().Where(c => c.Entity is EntityBase)
                .Where(c => c.State == EntityState.Added || c.State == EntityState.Modified))
            {
                // The repeated type test binds the typed variable used below.
                if (!(entry.Entity is EntityBase updateBase)) continue;
                // CreatedOn is set only while it still holds the default DateTime, so a value set
                // by the caller, or a row being updated, keeps its original creation time.
                // CreatedOn and LastModifiedOn come from separate UtcNow reads and can differ by a
                // tick on insert.
                if (updateBase.CreatedOn == default) updateBase.CreatedOn = DateTime.UtcNow;

                // Overwritten on every insert and update, so it always reflects the latest save.
                updateBase.LastModifiedOn = DateTime.UtcNow;
            }
        }

        /// <summary>
        /// Collects entries whose mapped CLR type implements ITenantEntity and lists them once. The
        /// added, modified and deleted sets are filters over that list, so unchanged tenant entries
        /// are passed in none of them. The subclass's ChangedBy and LocationTenantIdentifierID
        /// values travel with the change set.
        /// </summary>
        private void SavingChanges(Guid saveChangeID)
        {
            if (EnableSaveChangeEvent)
            {
                // Testing Metadata.ClrType with IsAssignableFrom also includes types derived from
                // a tenant entity.
                var data = ChangeTracker.Entries().Where(c => typeof(ITenantEntity).IsAssignableFrom(c.Metadata.ClrType)).ToList();
                var dataChanges = new DataChanges(saveChangeID, DateTime.UtcNow, data.Where(c => c.State == EntityState.Added), data.Where(c => c.State == EntityState.Modified), data.Where(c => c.State == EntityState.Deleted), ChangedBy, LocationTenantIdentifierID);
                _dbContextEventListener.SavingChanges(dataChanges, this);
            }
        }

        /// <summary>
        /// The flag is read when this runs. From SaveChanges that happens on a background thread,
        /// so a change to EnableSaveChangeEvent made right after the save can still affect it.
        /// </summary>
        private async Task SavedChanges(Guid saveChangeID)
        {
            if (EnableSaveChangeEvent)
            {
                await _dbContextEventListener.SavedChanges(saveChangeID);
            }
        }

        /// <summary>
        /// Without an override this is null, and that null is what SavingChanges passes to the
        /// listener.
        /// </summary>
        protected virtual Guid? LocationTenantIdentifierID { get; }
        /// <summary>
        /// Without an override this holds the default value of ChangedBy, and SavingChanges passes
        /// it along unchanged.
        /// </summary>
        protected virtual ChangedBy ChangedBy { get; }
    }
}

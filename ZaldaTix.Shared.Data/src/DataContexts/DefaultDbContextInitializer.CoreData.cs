/*
 * Seeds reference tables (session statuses, currencies, countries, payment types, order channels,
 * fulfillment types, time zones, units of measure, chart of accounts) and a few per-tenant default
 * settings. Most seeders read a CSV through GetAbsoluteFilePath, parse each row into an entity
 * with a matching Parse…CSV helper, add the whole list to the context and call SaveChangesAsync
 * once. Some parsers take rows already saved, so call order matters: currencies before countries,
 * countries before country payment types and country order channels, and UOM classes before
 * standard UOMs. Failures are written to the console and rethrown, so the completion message
 * prints only on success.
 */
using Microsoft.EntityFrameworkCore;
using Npgsql;
using ZaldaTix.Shared.Data.Models;
using ZaldaTix.Shared.Data.Models.Enums;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading.Tasks;

namespace ZaldaTix.Shared.Data.DataContexts
{
    public partial class DefaultDbContextInitializer : IDefaultDbContextInitializer
    {
        /// <summary>
        /// Writes three fixed rows whose names are the enum names and whose IDs are set explicitly
        /// to 1–3. There is no try/catch here, so a failed save propagates without the console dump
        /// the CSV seeders produce.
        /// </summary>
        private async Task SeedSessionStatus()
        {
            var sessionStatuses = new List<SessionStatus>() {
                new SessionStatus(){SessionStatusID = 1, Name = SessionStatusType.Open.ToString() },
                new SessionStatus(){SessionStatusID = 2, Name = SessionStatusType.Closed.ToString() },
                new SessionStatus(){SessionStatusID = 3, Name = SessionStatusType.Unknown.ToString() }
            };

            _context.SessionStatus.AddRange(sessionStatuses);
            await _context.SaveChangesAsync();
            Console.WriteLine("Completed Seeding Session Status");
        }

        /// <summary>
        /// Only the parse and save sit inside the try, so the completion message prints only when
        /// both succeed.
        /// </summary>
        private async Task SeedPaymentTypes()
        {   
            try
            {
                var paymentTypes = ParsePaymentTypesCSV(GetAbsoluteFilePath("./Seed_Data/payment_types.csv"));
            
                _context.PaymentTypes.AddRange(paymentTypes);
                await _context.SaveChangesAsync();
                
            }
            catch (Exception e)
            {
                Console.WriteLine(e);
                // A bare throw keeps the original stack trace after the exception has been logged.
                throw;
            }
            Console.WriteLine("Seed Payment Types Complete");
        }

        /// <summary>
        /// Row layout: column 0 is an integer ID and column 1 is the name. A row with fewer than
        /// two columns throws IndexOutOfRangeException, and a non-numeric ID throws
        /// FormatException.
        /// </summary>
        private static List<PaymentType> ParsePaymentTypesCSV(string path)
        {
            var paymentTypes = new List<PaymentType>();

            using (StreamReader sr = new StreamReader(path))
            {
                // To ignore the header
                sr.ReadLine();

                string line;
                // An empty file makes the header read return null and this loop never run, so an
                // empty list is returned and nothing is added.
                while ((line = sr.ReadLine()) != null)
                {
                    // Splits only on commas followed by an even number of quotes up to the end of
                    // the line, which keeps commas inside quoted fields. For example, 3,"Visa,
                    // Master" yields the two columns 3 and "Visa, Master".
                    string[] cols = Regex.Split(line, ",(?=(?:[^\"]*\"[^\"]*\")*[^\"]*$)");

                    var paymentTypeID = int.Parse(cols[0].Trim());
                    // Each text column is trimmed before its quotes are cleaned, so spaces outside
                    // the quotes are dropped.
                    var paymentTypeName = CleanUpDoubleQuotesCSV(cols[1].Trim());

                    paymentTypes.Add(new PaymentType
                    {
                        PaymentTypeID = paymentTypeID,
                        Name = paymentTypeName
                    });
                }
            }
            return paymentTypes;
        }

        /// <summary>
        /// Reads Countries back from the context, so it needs SeedCountries to have saved first;
        /// otherwise every row gets a null Country.
        /// </summary>
        private async Task SeedCountryPaymentTypes()
        {
            try
            {
                var countryPaymentTypes = ParseCountryPaymentTypesCSV(GetAbsoluteFilePath("./Seed_Data/payment_types_by_country.csv"), _context.Countries.ToList());

                _context.CountryPaymentTypes.AddRange(countryPaymentTypes);

                await _context.SaveChangesAsync();
            }
            catch (Exception e)
            {
                Console.WriteLine(e);
                throw;
            }

            Console.WriteLine("Seed Country Payment Types Complete");
        }

        /// <summary>
        /// Row layout: link ID, payment type ID, then country code. The country code is matched
        /// against the passed list rather than stored as a raw foreign key.
        /// </summary>
        private static List<CountryPaymentType> ParseCountryPaymentTypesCSV(string path, List<Country> countries)
        {
            var countryPaymentTypes = new List<CountryPaymentType>();

            using (StreamReader sr = new StreamReader(path))
            {
                // To ignore the header
                sr.ReadLine();

                string line;
                while ((line = sr.ReadLine()) != null)
                {
                    string[] cols = Regex.Split(line, ",(?=(?:[^\"]*\"[^\"]*\")*[^\"]*$)");

                    var countryPaymentTypeID = int.Parse(cols[0].Trim());
                    var paymentTypeID = int.Parse(cols[1].Trim());
                    var countryCode = CleanUpDoubleQuotesCSV(cols[2].Trim());

                    // SingleOrDefault leaves Country null when no country has the code, and throws
                    // InvalidOperationException if more than one does. Because SeedCountries saves
                    // only two codes, rows for any other code end up with a null Country.
                    countryPaymentTypes.Add(new CountryPaymentType
                    {
                        CountryPaymentTypeID = countryPaymentTypeID,
                        PaymentTypeID = paymentTypeID,
                        Country = countries.SingleOrDefault(c => c.Code == countryCode)
                    });

                }
            }
            return countryPaymentTypes;
        }

        private async Task SeedOrderFulfillmentTypes()
        {
            try
            {
                var orderFulfillmentTypes = ParseOrderFulfillmentTypesCSV(GetAbsoluteFilePath("./Seed_Data/order_fulfillment_types.csv"));

                _context.OrderFulfillmentTypes.AddRange(orderFulfillmentTypes);
                await _context.SaveChangesAsync();
            }
            catch (Exception e)
            {
                Console.WriteLine(e);
                throw;
            }

            Console.WriteLine("Seed Order Fulfillment Types Complete");
        }

        /// <summary>
        /// Same two-column layout as payment types: integer ID, then name.
        /// </summary>
        private static List<OrderFulfillmentType> ParseOrderFulfillmentTypesCSV(string path)
        {
            var orderFulfillmentTypes = new List<OrderFulfillmentType>();

            using (StreamReader sr = new StreamReader(path))
            {
                // To ignore the header
                sr.ReadLine();

                string line;
                while ((line = sr.ReadLine()) != null)
                {
                    string[] cols = Regex.Split(line, ",(?=(?:[^\"]*\"[^\"]*\")*[^\"]*$)");

                    var orderFulfillmentTypeID = int.Parse(cols[0].Trim());
                    var orderFulfillmentTypeName = CleanUpDoubleQuotesCSV(cols[1].Trim());

                    orderFulfillmentTypes.Add(new OrderFulfillmentType
                    {
                        OrderFulfillmentTypeID = orderFulfillmentTypeID,
                        Name = orderFulfillmentTypeName
                    });
                }
            }
            return orderFulfillmentTypes;
        }


        private async Task SeedOrderChannels()
        {
            try
            {
                var orderChannels = ParseOrderChannelsCSV(GetAbsoluteFilePath("./Seed_Data/order_channels.csv"));

                _context.OrderChannels.AddRange(orderChannels);
                await _context.SaveChangesAsync();
            }
            catch (Exception e)
            {
                Console.WriteLine(e);
                throw;
            }

            Console.WriteLine("Seed Order Channels Complete");
        }

        /// <summary>
        /// Needs five columns: ID, name, type, online flag and code.
        /// </summary>
        private static List<OrderChannel> ParseOrderChannelsCSV(string path)
        {
            var orderChannels = new List<OrderChannel>();

            using (StreamReader sr = new StreamReader(path))
            {
                // To ignore the header
                sr.ReadLine();

                string line;
                while ((line = sr.ReadLine()) != null)
                {
                    string[] cols = Regex.Split(line, ",(?=(?:[^\"]*\"[^\"]*\")*[^\"]*$)");

                    var orderChannelID = int.Parse(cols[0].Trim());
                    var orderChannelName = CleanUpDoubleQuotesCSV(cols[1].Trim());
                    var orderChannelType = CleanUpDoubleQuotesCSV(cols[2].Trim());
                    var orderChannelIsOnline = CleanUpDoubleQuotesCSV(cols[3].Trim());
                    var code = CleanUpDoubleQuotesCSV(cols[4].Trim());

                    // Both mappings use exact, case-sensitive comparisons. Any type other than
                    // InHouse, including blank or "inhouse", becomes ThirdParty, and only the
                    // exact value YES marks a channel as online; "Yes" yields false.
                    orderChannels.Add(new OrderChannel
                    {
                        OrderChannelID = orderChannelID,
                        Name = orderChannelName,
                        Type = orderChannelType == "InHouse" ? OrderChannelType.InHouse : OrderChannelType.ThirdParty,
                        IsOnlineChannel = orderChannelIsOnline == "YES",
                        Code = code,
                    });
                }
            }
            return orderChannels;
        }

        /// <summary>
        /// Like the country payment types, this depends on countries already being saved, because
        /// Country is resolved from the rows read back here.
        /// </summary>
        private async Task SeedCountryOrderChannels()
        {
            try
            {
                var countryOrderChannel = ParseCountryOrderChannelsCSV(GetAbsoluteFilePath("./Seed_Data/order_channels_by_country.csv"), _context.Countries.ToList());

                _context.CountryOrderChannels.AddRange(countryOrderChannel);

                await _context.SaveChangesAsync();
            }
            catch (Exception e)
            {
                Console.WriteLine(e);
                throw;
            }

            Console.WriteLine("Seed Country Order Channels Complete");
        }

        /// <summary>
        /// Row layout: link ID, order channel ID, country code. A code with no match leaves Country
        /// null.
        /// </summary>
        private static List<CountryOrderChannel> ParseCountryOrderChannelsCSV(string path, List<Country> countries)
        {
            var countryOrderChannels = new List<CountryOrderChannel>();

            using (StreamReader sr = new StreamReader(path))
            {
                // To ignore the header
                sr.ReadLine();

                string line;
                while ((line = sr.ReadLine()) != null)
                {
                    string[] cols = Regex.Split(line, ",(?=(?:[^\"]*\"[^\"]*\")*[^\"]*$)");

                    var countryOrderChannelID = int.Parse(cols[0].Trim());
                    var orderChannelID = int.Parse(cols[1].Trim());
                    var countryCode = CleanUpDoubleQuotesCSV(cols[2].Trim());

                    countryOrderChannels.Add(new CountryOrderChannel
                    {
                        CountryOrderChannelID = countryOrderChannelID,
                        OrderChannelID = orderChannelID,
                        Country = countries.SingleOrDefault(c => c.Code == countryCode)
                    });

                }
            }
            return countryOrderChannels;
        }

        /// <summary>
        /// Builds one default window in memory only; nothing here adds it to the context or saves
        /// it.
        /// </summary>
        private List<UnsellableDuration> CreateUnsellableDurations()
        {
            var unsellableDurations = new List<UnsellableDuration>();

            var unsellableDuration = new UnsellableDuration();
            unsellableDuration.Enabled = true;
            unsellableDuration.Day = UnsellableDayOfWeek.Everyday;
            // Times are minutes since midnight: 12 * 60 = 720 and 15 * 60 = 900, so the window
            // runs from 12:00 to 15:00 every day.
            unsellableDuration.FromTimeOfDayInMinutes = 12 * 60;
            unsellableDuration.ToTimeOfDayInMinutes = 15 * 60;

            unsellableDurations.Add(unsellableDuration);

            return unsellableDurations;
        }

        private async Task SeedCountries()
        {
            try
            {
                // The parser gets the currencies already saved, so SeedCurrencies must run first.
                var countries = ParseCountriesCSV(GetAbsoluteFilePath("./Seed_Data/countries.csv"),
                    _context.Currencies.ToList());

                // Every row in the CSV is parsed, but only the US and TH entries are added; all
                // other countries are discarded.
                _context.Countries.Add(countries.SingleOrDefault(c => c.Code == "US"));
                _context.Countries.Add(countries.SingleOrDefault(c => c.Code == "TH"));

                await _context.SaveChangesAsync();
            }
            catch (Exception e)
            {
                Console.WriteLine(e);
                throw;
            }

            Console.WriteLine("Seed Countries Complete");
        }

        /// <summary>
        /// Three columns: integer ID, Windows time zone ID and display name.
        /// </summary>
        private async Task SeedTimeZoneInformation()
        {
            try
            {
                var timeZoneInformations = ParseTimeZoneInformationCSV(GetAbsoluteFilePath("./Seed_Data/timezone.csv"));

                _context.TimeZoneInformations.AddRange(timeZoneInformations);
                await _context.SaveChangesAsync();
            }
            catch (Exception e)
            {
                Console.WriteLine(e);
                throw;
            }

            Console.WriteLine("Seed Time Zone Information Complete");
        }

        private static List<TimeZoneInformation> ParseTimeZoneInformationCSV(string path)
        {
            var timeZoneInformations = new List<TimeZoneInformation>();

            using (StreamReader sr = new StreamReader(path))
            {
                // To ignore the header
                sr.ReadLine();

                string line;
                while ((line = sr.ReadLine()) != null)
                {
                    string[] cols = Regex.Split(line, ",(?=(?:[^\"]*\"[^\"]*\")*[^\"]*$)");

                    var timeZoneInformationID = int.Parse(cols[0].Trim());
                    var windowsTimeZoneID = CleanUpDoubleQuotesCSV(cols[1].Trim());
                    var displayName = CleanUpDoubleQuotesCSV(cols[2].Trim());

                    timeZoneInformations.Add(new TimeZoneInformation
                    {
                        TimeZoneInformationID = timeZoneInformationID,
                        WindowsTimeZoneID = windowsTimeZoneID,
                        DisplayName = displayName
                    });
                }
            }

            return timeZoneInformations;
        }

        /// <summary>
        /// Unlike the other seeders, this logs its completion inside the try, right after the save.
        /// </summary>
        private async Task SeedUOMClass()
        {
            try
            {
                var uomClass = ParseUOMClassCSV(GetAbsoluteFilePath("./Seed_Data/uom_class.csv"));

                _context.UOMClass.AddRange(uomClass);
                await _context.SaveChangesAsync();

                Console.WriteLine("Seed UOM Class Complete");
            }
            catch (Exception e)
            {
                Console.WriteLine(e);
                throw;
            }
        }

        private async Task SeedUOM()
        {
            try
            {
                // Passes the UOM classes read back from the context, so SeedUOMClass must have
                // saved first.
                var uom = ParseStandardUOMCSV(GetAbsoluteFilePath("./Seed_Data/standard_uom.csv"), _context.UOMClass.ToList());

                _context.UOM.AddRange(uom);
                await _context.SaveChangesAsync();

                Console.WriteLine("Seed Standard UOM Complete");
            }
            catch (Exception e)
            {
                Console.WriteLine(e);
                throw;
            }
        }

        private async Task SeedCurrencies()
        {
            try
            {
                //Location to Currency Table CSV file.
                var currencies = ParseCurrenciesCSV(GetAbsoluteFilePath("./Seed_Data/currencies.csv"));

                _context.Currencies.AddRange(currencies);
                await _context.SaveChangesAsync();
            }
            catch (Exception e)
            {
                Console.WriteLine(e);
                throw;
            }

            Console.WriteLine("Seed Currencies Complete");
        }


        /// <summary>
        /// Each data row must have exactly three columns: account type name, account name and
        /// account code. Unlike the other parsers, these values are not trimmed or stripped of
        /// quotes, so they are stored as they appear in the file.
        /// </summary>
        private async Task SeedAccounts()
        {
            //Location to Account Table CSV file.
            var location = "./Seed_Data/RestaurantChartOfAccounts.csv";

            var accounts = new List<Account>();
            var accountTypes = new List<AccountType>();

            using (StreamReader sr = new StreamReader(GetAbsoluteFilePath(location)))
            {
                // To ignore the header
                sr.ReadLine();

                string line;
                // The header is skipped with a synchronous read, and the rest of the file is read
                // asynchronously.
                while ((line = await sr.ReadLineAsync()) != null)
                {
                    string[] cols = Regex.Split(line, ",(?=(?:[^\"]*\"[^\"]*\")*[^\"]*$)");

                    // Any row that does not split into exactly three columns aborts the whole seed
                    // before anything is saved, because the save happens only after the loop.
                    if (cols.Length == 3)
                    {
                        string typeName = cols[0];
                        string acctName = cols[1];
                        string acctNumber = cols[2];

                        // Reuses an account type already in the database when one has this name.
                        // Types created earlier in this loop are not saved yet, so this query
                        // cannot see them.
                        var acctType = await _context.AccountType.SingleOrDefaultAsync(c => c.Name == typeName);

                        if (acctType == null)
                        {
                            acctType = new AccountType();
                            acctType.Name = typeName;
                        }

                        // The local list keeps one AccountType object per name. For example, with
                        // two "Asset" rows and no Asset type in the database, both queries return
                        // null and two objects are built, but only the first is kept.
                        if (accountTypes.Count(c => c.Name == typeName) == 0)
                        {
                            accountTypes.Add(acctType);
                        }

                        var acct = new Account();
                        acct.Name = acctName;
                        acct.Code = acctNumber;
                        // Single takes the kept instance, so all accounts of one type share a
                        // single AccountType object and only one row per name is inserted.
                        acct.AccountType = accountTypes.Single(c => c.Name == typeName);

                        accounts.Add(acct);
                    }
                    else
                    {
                        throw new Exception("Seed Accounts failed, coumumn is not matched.");
                    }

                }
            }

            // A file with only a header produces no accounts, so no save is attempted.
            if (accounts.Count > 0)
            {
                await _context.Accounts.AddRangeAsync(accounts);
                await _context.SaveChangesAsync();
            }

            Console.WriteLine("Seed Accounts completed.");
        }

        /// <summary>
        /// Creates one service charge setting for the tenant in LocationTenantIdentifierID: comps
        /// are included, the charge is calculated after discounts, and the minimum guest count is
        /// 1.
        /// </summary>
        private async Task SeedServiceChargeSetting()
        {
            var serviceSetting = new ServiceChargeSetting
            {
                IsIncludeComp = true,
                IsCalculateAfterDiscount = true,
                MinGuestCount = 1,
                TenantIdentifierID = LocationTenantIdentifierID
            };

            _context.ServiceChargeSettings.Add(serviceSetting);
            await _context.SaveChangesAsync();
        }

        /// <summary>
        /// The payment type ID is the integer value of the enum member rather than a lookup in the
        /// seeded PaymentTypes rows, so it relies on the IDs in payment_types.csv lining up with
        /// that enum.
        /// </summary>
        private async Task SeedCashPaymentSetting()
        {
            //1 is CASH
            var cashPaymentSetting = new PaymentSetting
            {
                PaymentTypeID = (int)PaymentTypes.Cash,
                IsActive = true,
                TenantIdentifierID = LocationTenantIdentifierID
            };

            _context.PaymentSettings.Add(cashPaymentSetting);
            await _context.SaveChangesAsync();
        }

        /// <summary>
        /// Takes an OperationalSetting from DefaultBuilder, assigns it to the location tenant, and
        /// saves it.
        /// </summary>
        private async Task SeedOperationalSettings()
        {
            // The tenant ID is set after the build and before the add, so the saved row always
            // belongs to LocationTenantIdentifierID.
            var operationalSetting = await DefaultBuilder.Build<OperationalSetting>(_context);
            operationalSetting.TenantIdentifierID = LocationTenantIdentifierID;

            await _context.OperationalSettings.AddAsync(operationalSetting);
            await _context.SaveChangesAsync();
        }
    }
}

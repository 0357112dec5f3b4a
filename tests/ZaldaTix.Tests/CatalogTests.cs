/*
 * Integration tests for the catalog services as the program's container builds them: taxes,
 * categories, products, ingredients, combos, modifier groups, menus, location rows, discounts and
 * void reasons. Each test opens scopes from the SetUpProgram fixture and resolves services through
 * S. Writes and reads happen in separate scopes, so each check sees saved rows and not objects
 * that one context still tracks. Some steps write straight to DefaultDbContext to set up a state
 * that the services are then asked about. IClassFixture gives every test in the class the same
 * fixture, so lookups go by fresh ids or by names no other test here uses.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.DependencyInjection;
using SixLabors.ImageSharp;
using SixLabors.ImageSharp.PixelFormats;
using Xunit;
using ZaldaTix.Shared.API;
using ZaldaTix.Shared.API.Services;
using ZaldaTix.Shared.API.Services.Interfaces;
using ZaldaTix.Shared.Contract.Models;
using ZaldaTix.Shared.Data.DataContexts;
using ZaldaTix.Shared.Data.Models;
using ZaldaTix.Shared.Data.Models.Enums;

namespace ZaldaTix.Tests
{
    /// <summary>Issue 10 group 5: the catalog services as the program registers them.</summary>
    [Collection("Serilog")]
    public class CatalogTests : IClassFixture<SetUpProgram>
    {
        private readonly SetUpProgram _fx;

        public CatalogTests(SetUpProgram fx) => _fx = fx;

        /// <summary>
        /// GetRequiredService throws when T is not registered, so a missing registration fails the
        /// test at this call instead of yielding null.
        /// </summary>
        private static T S<T>(IServiceScope s) => s.ServiceProvider.GetRequiredService<T>();

        /// <summary>
        /// Creates an active product through IProductService in its own scope, which is disposed
        /// before the method returns. The product gets the first UOM from GetUOMs, so at least one
        /// UOM must exist or indexing [0] throws. It also gets one location row priced 2 and
        /// available for selection. The id is chosen here and passed in ItemID, and the tests later
        /// find the product by that id, so they expect Create to keep it.
        /// </summary>
        private async Task<Guid> NewProduct(string name, Guid? categoryId = null)
        {
            using var s = _fx.CreateScope();
            var id = Guid.NewGuid();
            await S<IProductService>(s).Create(new ItemContract
            {
                ItemID = id, Name = name, CategoryID = categoryId, IsActive = true, UOMID = (await S<IUOMService>(s).GetUOMs())[0].UOMID,
                LocationItems = new List<LocationItemContract> { new LocationItemContract { Price = 2m, IsAvailableForSelection = true } }
            });
            return id;
        }

        /// <summary>Create gives the category a new id and writes it back into the contract.</summary>
        private static async Task<Guid> NewCategory(IServiceScope s, string name, Guid? parentId = null, TaxContract tax = null)
        {
            // IsTaxInclude is true only when a tax is passed. Modifiers is given as an empty list
            // rather than null.
            var contract = new ItemCategoryContract { Name = name, ParentCategoryID = parentId, SaleTax = tax, IsTaxInclude = tax != null, Modifiers = new List<LinkedModifierContract>() };
            await S<IItemCategoryService>(s).Create(contract);
            return contract.ItemCategoryID;
        }

        /// <summary>
        /// Builds a Custom group with exactly two options named after the group; for example,
        /// Group("Ice") gives "Ice 1" and "Ice 2". The link rules in applyTo become ApplyToList.
        /// Every call makes new lists, so a test can clear or change one group's options without
        /// touching another's. The count of two options matters to the max-selection checks: a link
        /// that allows 2 is accepted, and one that allows 3 is refused.
        /// </summary>
        private static ModifierGroupContract Group(string name, params LinkedModifierContract[] applyTo) => new ModifierGroupContract
        {
            Name = name, OptionType = ModifierGroupOptionType.Custom, ApplyToList = applyTo.ToList(),
            ModifierOptions = new List<ModifierOptionContract> { new ModifierOptionContract { DisplayName = name + " 1" }, new ModifierOptionContract { DisplayName = name + " 2" } }
        };

        /// <summary>
        /// Walks a tax, a category, a product, a modifier group and a menu through to the POS item
        /// list. Each step runs in a new scope, so it reads what the previous step saved.
        /// </summary>
        [Fact]
        public async Task Catalog_TaxCategoryProductModifierMenu_ReachThePos()
        {
            using (var s = _fx.CreateScope())
            {
                // Two components at 5 and 2.5. The assertion below expects the stored tax to total
                // them (5 + 2.5 = 7.5) and to be Combined because it has two components.
                await S<ITaxService>(s).CreateTax(new TaxContract { Name = "City", TaxComponents = new List<TaxContract> { new TaxContract { Name = "C1", Rate = 5 }, new TaxContract { Name = "C2", Rate = 2.5m } } });
                // These lists are expected to be filled before any test adds to them, so the
                // program must seed order channels, fulfillment types and UOM classes.
                Assert.NotEmpty(await S<IOrderChannelService>(s).All());
                Assert.NotEmpty(await S<IOrderFulfillmentTypeService>(s).GetAll());
                Assert.NotEmpty(await S<IUOMService>(s).GetUOMClasses());
            }
            TaxContract tax;
            Guid categoryId;
            using (var s = _fx.CreateScope())
            {
                tax = (await S<ITaxService>(s).GetTaxes()).Single(t => t.Name == "City");
                Assert.Equal((7.5m, TaxType.Combined, 2), (tax.Rate, tax.TaxType, tax.TaxComponents.Count));
                categoryId = await NewCategory(s, "Tonics", null, tax);
            }
            var productId = await NewProduct("Tonic", categoryId);
            Guid menuId = Guid.NewGuid();
            using (var s = _fx.CreateScope())
            {
                var category = await S<IItemCategoryService>(s).Get(categoryId);
                // ItemCount is 1 because only the product created above is in this category.
                // IsTaxInclude is true because NewCategory set it when given the tax.
                Assert.Equal((tax.TaxID, true, 1), (category.SaleTax.TaxID, category.IsTaxInclude, category.ItemCount));
                // Guid.Empty as the id means create; the same call with a real id updates, and the
                // modifier tests further down rely on that. MaxSelectedOptions 2 equals the
                // group's two options, so it passes the max-selection check.
                await S<IModifierService>(s).CreateOrUpdate(Guid.Empty, Group("Ice", new LinkedModifierContract { Type = LinkedModifierType.Item, ItemID = productId, MaxSelectedOptions = 2 }));
                // The menu is created empty and filled by Update in the next scope, so this test
                // also covers Update adding menu items.
                await S<IMenuService>(s).Create(new MenuContract { MenuID = menuId, Name = "Lunch", MenuItems = new List<MenuItemContract>() });
            }
            using (var s = _fx.CreateScope())
            {
                await S<IMenuService>(s).Update(menuId, new MenuContract { MenuID = menuId, Name = "Lunch", MenuItems = new List<MenuItemContract> { new MenuItemContract { ItemID = productId } } });
                // The summary is expected to count the one item and to list its category once, by
                // name.
                var summary = (await S<IMenuService>(s).AllSummary()).Single(m => m.MenuID == menuId);
                Assert.Equal((1, "Tonics"), (summary.ItemCount, summary.ItemCategories.Single()));
                // Both the product and its Ice modifier link must reach the POS list.
                var pos = await S<IProductService>(s).GetPOSItems();
                Assert.Contains(pos.Products, p => p.ItemID == productId);
                Assert.Contains(pos.ItemModifiers, m => m.ItemID == productId);
            }
        }

        /// <summary>
        /// Checks that unsellable windows are gathered from the product and from a category two
        /// levels up. The lookup has to pass through the child category, which holds no window of
        /// its own.
        /// </summary>
        [Fact]
        public async Task ItemService_UnsellableWindowsComeFromTheItemAndEveryParentCategory()
        {
            Guid parentId, childId;
            using (var s = _fx.CreateScope())
            {
                parentId = await NewCategory(s, "Kitchen");
                childId = await NewCategory(s, "Broths", parentId);
            }
            var productId = await NewProduct("Miso", childId);
            // The clock is read once, so the product's window is for the same weekday that
            // IsInUnsellablePeriod is asked about. Reading the clock twice could cross midnight
            // between the two reads.
            var now = DateTimeOffset.Now;
            using (var s = _fx.CreateScope())
            {
                // Windows are added straight through the context. Include loads each Unsellables
                // collection, so the new window is added to the loaded list, and one
                // SaveChangesAsync writes both windows. Enum.Parse maps today's weekday by its
                // name, so UnsellableDayOfWeek must have a member named like each DayOfWeek
                // ("Monday" and so on) or Enum.Parse throws ArgumentException. 1440 is the number
                // of minutes in a day (24 × 60).
                var db = S<DefaultDbContext>(s);
                (await db.ItemCategories.Include(c => c.Unsellables).SingleAsync(c => c.ItemCategoryID == parentId)).Unsellables
                    .Add(new UnsellableDuration { Enabled = true, Day = UnsellableDayOfWeek.Everyday, ToTimeOfDayInMinutes = 1440 });
                (await db.Items.Include(c => c.Unsellables).SingleAsync(c => c.ItemID == productId)).Unsellables
                    .Add(new UnsellableDuration { Enabled = true, Day = Enum.Parse<UnsellableDayOfWeek>(now.DayOfWeek.ToString()), ToTimeOfDayInMinutes = 1440 });
                await db.SaveChangesAsync();
            }
            using (var s = _fx.CreateScope())
            {
                // Expects two windows, the product's and the Kitchen one, which shows the lookup
                // climbs past Broths to its parent.
                Assert.Equal(2, (await S<IItemService>(s).GetProductAndSellableDurations(productId)).UnsellableDurations.Count);
                // With both windows set for today and ending at minute 1440, the product is
                // expected to be unsellable at now.
                Assert.True(await S<IItemService>(s).IsInUnsellablePeriod(productId, now));
            }
        }

        /// <summary>
        /// Covers combo validation, shrinking of the image on update, and Update taking its id from
        /// the argument rather than from the contract.
        /// </summary>
        [Fact]
        public async Task Combo_StoresChoicesAndShrinksItsImage_AndRefusesBadChoices()
        {
            var productId = await NewProduct("Fries");
            int uomId;
            using (var s = _fx.CreateScope())
                uomId = (await S<IUOMService>(s).GetUOMs())[0].UOMID;
            // Fixed ids make every contract built by Combo name the same combo, choice and
            // location row, so the later Update refers to the rows that Create stored.
            Guid comboId = Guid.NewGuid(), choiceId = Guid.NewGuid(), locationItemId = Guid.NewGuid();
            // Builds one choice, Side, of type OneItemPerChoice, with one choice item for each id
            // given, each under a new ComboChoiceItemID. Passing the same id twice is how the
            // duplicate case below is made.
            ComboContract Combo(decimal price, params Guid[] items) => new ComboContract
            {
                ItemID = comboId, Name = "Meal", IsActive = true, UOMID = uomId,
                LocationItems = new List<LocationItemContract> { new LocationItemContract { LocationItemID = locationItemId, Price = price } },
                ComboChoices = new List<ComboChoiceContract> { new ComboChoiceContract { ComboChoiceID = choiceId, DisplayName = "Side", Quantity = 1, Type = ComboChoiceType.OneItemPerChoice,
                    ComboChoiceItems = items.Select(i => new ComboChoiceItemContract { ComboChoiceItemID = Guid.NewGuid(), ItemID = i }).ToList() } }
            };
            using (var s = _fx.CreateScope())
            {
                var combos = S<IComboService>(s);
                // The same product twice in one choice is refused with this message key, and the
                // next line expects a price of 0 to be refused with product.error.price.
                Assert.Equal("comboChoices.ComboChoiceItem.Count", (await Assert.ThrowsAsync<HttpResponseException>(() => combos.Create(Combo(5m, productId, productId)))).Message);
                Assert.Equal("product.error.price", (await Assert.ThrowsAsync<HttpResponseException>(() => combos.Create(Combo(0m, productId)))).Message);
                // The test expects Delete to treat a plain product's id as not found.
                await Assert.ThrowsAsync<NotFoundException>(() => combos.Delete(new[] { productId }));
                var created = await combos.Create(Combo(5m, productId));
                Assert.Equal((5m, productId), (created.LocationItems.Single().Price, created.ComboChoices.Single().ComboChoiceItems.Single().ItemID));
            }
            // A 600 × 300 PNG is written straight onto the item, giving the next Update an image
            // wider than the width checked afterwards.
            using (var s = _fx.CreateScope())
            {
                var db = S<DefaultDbContext>(s);
                using var png = new MemoryStream();
                new Image<Rgba32>(600, 300).SaveAsPng(png);
                (await db.Items.SingleAsync(i => i.ItemID == comboId)).Image = png.ToArray();
                await db.SaveChangesAsync();
            }
            using (var s = _fx.CreateScope())
            {
                // ItemID is cleared to Guid.Empty, so Update has to find the combo through the
                // comboId argument. The price moves from 5 to 6.
                var noKey = Combo(6m, productId);
                noKey.ItemID = Guid.Empty;
                await S<IComboService>(s).Update(comboId, noKey);
                // AsNoTracking reads the row as stored, not an entity that this scope's context
                // may already hold after the Update.
                var item = await S<DefaultDbContext>(s).Items.AsNoTracking().SingleAsync(i => i.ItemID == comboId);
                // Update is expected to cut the image width from 600 to 250. Only the width is
                // checked.
                Assert.Equal(250, Image.Identify(item.Image).Width);
                Assert.Equal(6m, (await S<IComboService>(s).GetById(comboId)).LocationItems.Single().Price);
            }
        }

        /// <summary>
        /// A combo item stored without a location row gets one from Update, and Update with a
        /// non-combo id is refused.
        /// </summary>
        [Fact]
        public async Task Combo_UpdateOfAnItemWithoutLocationRow_AddsOne()
        {
            var productId = await NewProduct("Salad");
            var bareId = Guid.NewGuid();
            int uomId;
            using (var s = _fx.CreateScope())
            {
                var db = S<DefaultDbContext>(s);
                // Added straight to the context with CompositeItemType.Combo and no location row.
                // uomId is set inside the initializer from the first UOM and reused by the
                // contract below.
                db.Items.Add(new Item { ItemID = bareId, Name = "Bare", IsSellable = true, CompositeItemType = CompositeItemType.Combo, UOMID = uomId = db.UOM.First().UOMID });
                await db.SaveChangesAsync();
            }
            using (var s = _fx.CreateScope())
            {
                // The contract's location row has no LocationItemID and the bare combo has no row,
                // so Update is expected to add one priced 3.
                var contract = new ComboContract
                {
                    ItemID = bareId, Name = "Bare", IsActive = true, UOMID = uomId, LocationItems = new List<LocationItemContract> { new LocationItemContract { Price = 3m } },
                    ComboChoices = new List<ComboChoiceContract> { new ComboChoiceContract { ComboChoiceID = Guid.NewGuid(), Quantity = 1, ComboChoiceItems = new List<ComboChoiceItemContract> { new ComboChoiceItemContract { ComboChoiceItemID = Guid.NewGuid(), ItemID = productId } } } }
                };
                // The argument id decides which item is updated: productId names a plain product,
                // so Update answers "Combo not found." even though the contract carries bareId.
                Assert.Equal("Combo not found.", (await Assert.ThrowsAsync<HttpResponseException>(() => S<IComboService>(s).Update(productId, contract))).Message);
                var combo = await S<IComboService>(s).Update(bareId, contract);
                Assert.Equal(3m, combo.LocationItems.Single().Price);
            }
        }

        /// <summary>
        /// Checks the modifier group validation messages and the 404 for an unknown id.
        /// </summary>
        [Fact]
        public async Task Modifier_RefusesBadGroupsAndAnswers404ForUnknownId()
        {
            using var s = _fx.CreateScope();
            var modifiers = S<IModifierService>(s);
            // An unknown id gives HttpResponseException with Status 404, not the NotFoundException
            // that other services throw.
            Assert.Equal(404, (await Assert.ThrowsAsync<HttpResponseException>(() => modifiers.GetById(Guid.NewGuid()))).Status);
            // Group gives two options; clearing them leaves none, which is refused.
            var noOptions = Group("Empty");
            noOptions.ModifierOptions.Clear();
            Assert.Equal("modifier.option.error.required_more_options", (await Assert.ThrowsAsync<HttpResponseException>(() => modifiers.CreateOrUpdate(Guid.Empty, noOptions))).Message);
            var negative = Group("Neg");
            // A negative PriceAdd on a top-level option is refused. The same price on an option
            // inside a sub group, below, is refused too, so the check also reaches sub groups.
            negative.ModifierOptions[0].LocationModifierOptions = new[] { new LocationModifierOptionContract { PriceAdd = -1 } };
            Assert.Equal("modifier.option.error.wrong_price_or_type", (await Assert.ThrowsAsync<HttpResponseException>(() => modifiers.CreateOrUpdate(Guid.Empty, negative))).Message);
            var subNegative = Group("SubNeg");
            subNegative.SubGroups = new List<SubModifierGroupContract> { new SubModifierGroupContract { Name = "Big", ModifierOptions = new List<ModifierOptionContract> { new ModifierOptionContract { DisplayName = "XL",
                LocationModifierOptions = new[] { new LocationModifierOptionContract { PriceAdd = -1 } } } } } };
            Assert.Equal("modifier.option.error.wrong_price_or_type", (await Assert.ThrowsAsync<HttpResponseException>(() => modifiers.CreateOrUpdate(Guid.Empty, subNegative))).Message);
            // With PriceAdd set to 1 the same contract is accepted and its sub-group option comes
            // back, so the sign alone made the difference.
            subNegative.SubGroups[0].ModifierOptions[0].LocationModifierOptions.Single().PriceAdd = 1;
            Assert.Equal("XL", (await modifiers.CreateOrUpdate(Guid.Empty, subNegative)).SubGroups.Single().ModifierOptions.Single().DisplayName);
            var category = await NewCategory(s, "Sides");
            // MaxSelectedOptions 3 against Group's two options is refused, while 2 of 2 passed in
            // the first test. When Type is Category, ItemID holds the category id.
            var tooMany = Group("Max", new LinkedModifierContract { Type = LinkedModifierType.Category, ItemID = category, MaxSelectedOptions = 3 });
            Assert.StartsWith("Max. selection", (await Assert.ThrowsAsync<HttpResponseException>(() => modifiers.CreateOrUpdate(Guid.Empty, tooMany))).Message);
        }

        /// <summary>
        /// Covers duplicate names that differ only in case, the flag names that are allowed,
        /// replacement of order channels, and the split between products and ingredients.
        /// </summary>
        [Fact]
        public async Task ProductAndIngredient_KeepTheirKindAndRefuseDuplicates()
        {
            var productId = await NewProduct("Mate");
            using var s = _fx.CreateScope();
            var products = S<IProductService>(s);
            var ingredients = S<IIngredientService>(s);
            // "MATE" clashes with the stored "Mate", so the duplicate check ignores case.
            Assert.Equal("product.error.duplicate.name", (await Assert.ThrowsAsync<HttpResponseException>(() => products.Create(new ItemContract { Name = "MATE" }))).Message);
            // UpdateFlag takes the property name as a string. IsFree is refused with
            // ModelInvalidException, while IsAvailableForSelection is accepted on the next line.
            await Assert.ThrowsAsync<ModelInvalidException>(() => products.UpdateFlag(productId, "IsFree", true));
            await products.UpdateFlag(productId, "IsAvailableForSelection", false);
            // Channels {1, 2} and then {2} leave only 2, so the second call replaces the set
            // rather than adding to it.
            await products.UpdateOrderChannel(productId, new List<int> { 1, 2 });
            await products.UpdateOrderChannel(productId, new List<int> { 2 });
            var product = (await products.GetSellableItems(null)).Single(p => p.ItemID == productId);
            Assert.Equal(new[] { 2 }, product.OrderChannelIds);
            Assert.False(product.IsAvailableForSelection);

            // The ingredient gets an explicit id and the first UOM, just as NewProduct does for
            // products.
            var leafId = Guid.NewGuid();
            await ingredients.Create(new ItemContract { ItemID = leafId, Name = "Leaf", UOMID = (await S<IUOMService>(s).GetUOMs())[0].UOMID });
            // An inactive ingredient is still listed by GetAll.
            await ingredients.SetStatus(leafId, false);
            Assert.Contains(await ingredients.GetAll(), i => i.ItemID == leafId);
            // The product service does not return ingredients, and the ingredient service does not
            // delete products.
            Assert.Null(await products.Get(leafId));
            await Assert.ThrowsAsync<NotFoundException>(() => ingredients.Delete(productId));
            // After Delete, Get returns null rather than throwing.
            await ingredients.Delete(leafId);
            Assert.Null(await ingredients.Get(leafId));
        }

        /// <summary>
        /// Links groups at three levels (the product, its category and that category's parent) and
        /// expects all three on the product. Later edits to one group and to one category link must
        /// also be kept.
        /// </summary>
        [Fact]
        public async Task ProductModifiers_ComeFromTheProductAndEachCategoryAboveIt()
        {
            Guid parentId, categoryId, milkId;
            // The inner call runs first, so Hot exists and parentId is set before Teas is created
            // under it.
            using (var s = _fx.CreateScope())
                categoryId = await NewCategory(s, "Teas", parentId = await NewCategory(s, "Hot"));
            var productId = await NewProduct("Chai", categoryId);
            using (var s = _fx.CreateScope())
            {
                var modifiers = S<IModifierService>(s);
                // Milk links to the product, Sugar to Teas and Lid to Hot. Only Milk's id is kept,
                // for the edit below.
                milkId = (await modifiers.CreateOrUpdate(Guid.Empty, Group("Milk", new LinkedModifierContract { Type = LinkedModifierType.Item, ItemID = productId }))).ModifierGroupID;
                await modifiers.CreateOrUpdate(Guid.Empty, Group("Sugar", new LinkedModifierContract { Type = LinkedModifierType.Category, ItemID = categoryId }));
                await modifiers.CreateOrUpdate(Guid.Empty, Group("Lid", new LinkedModifierContract { Type = LinkedModifierType.Category, ItemID = parentId }));
            }
            ModifierGroupContract milk;
            using (var s = _fx.CreateScope())
                milk = await S<IModifierService>(s).GetById(milkId);
            Assert.Contains(milk.ApplyToList, l => l.ItemID == productId);
            // The group is renamed and cut to one option by removing "Milk 2", then saved with
            // milkId so that CreateOrUpdate updates it instead of creating a new one.
            milk.Name = "Oat milk";
            milk.ModifierOptions.RemoveAt(1);
            using (var s = _fx.CreateScope())
                await S<IModifierService>(s).CreateOrUpdate(milkId, milk);
            ItemCategoryContract teas;
            using (var s = _fx.CreateScope())
                teas = await S<IItemCategoryService>(s).Get(categoryId);
            // Clearing the contract's id checks that Update uses the categoryId argument. Single
            // holds because only Sugar is linked to Teas.
            teas.ItemCategoryID = Guid.Empty;
            teas.Modifiers.Single().MaxSelectedOptions = 1;
            using (var s = _fx.CreateScope())
                await S<IItemCategoryService>(s).Update(categoryId, teas);
            using (var s = _fx.CreateScope())
            {
                Assert.Equal(1, (await S<IItemCategoryService>(s).Get(categoryId)).Modifiers.Single().MaxSelectedOptions);
                var product = await S<IItemService>(s).GetProductAndItemModifiers(productId);
                // The names are sorted so the test does not depend on the order the service
                // returns. "Oat milk" shows the rename reached the product's view, and "Lid" shows
                // the parent category is included.
                Assert.Equal(new[] { "Lid", "Oat milk", "Sugar" }, product.ItemModifiers.Select(m => m.ModifierGroup.Name).OrderBy(n => n));
            }
        }

        /// <summary>
        /// Sets and then clears both availability flags on two items, checking the rows after each
        /// pass.
        /// </summary>
        [Fact]
        public async Task Availability_InPosAndOnline_IsSetAndCleared()
        {
            var items = new[] { await NewProduct("Soda"), await NewProduct("Juice") };
            // True comes first and false second, so the second pass has to undo the first.
            foreach (var on in new[] { true, false })
            {
                using (var s = _fx.CreateScope())
                {
                    var changes = items.Select(i => new UpdateIsActiveContract { Id = i, IsActive = on }).ToList();
                    // Each call is expected to report 2, one per item, on both passes.
                    Assert.Equal(2, await S<ILocationItemService>(s).UpdateAvailableInPOS(changes));
                    Assert.Equal(2, await S<ILocationItemService>(s).UpdateAvailableInOnline(changes));
                }
                // Read in a fresh scope, both flags of every location row of the two items must
                // equal on.
                using (var s = _fx.CreateScope())
                    Assert.All(S<DefaultDbContext>(s).LocationItems.Where(l => items.Contains(l.ItemID)).ToList(), l => Assert.Equal((on, on), (l.IsAvailableForSelection, l.IsAvailableInOnlineMenu)));
            }
        }

        /// <summary>
        /// Location rows for items and categories are handled on demand: updates work without
        /// earlier setup, and Delete reports a count.
        /// </summary>
        [Fact]
        public async Task LocationRows_UpsertPerItemAndCategory()
        {
            var productId = await NewProduct("Water");
            var unknownCategory = Guid.NewGuid();
            using var s = _fx.CreateScope();
            var locationCategories = S<ILocationItemCategoryService>(s);
            // Get is synchronous, and ThrowsAny also accepts subclasses of
            // InvalidOperationException, for an id that names no category.
            Assert.ThrowsAny<InvalidOperationException>(() => locationCategories.Get(unknownCategory));
            // Returns 1 for the single item passed.
            Assert.Equal(1, await S<ILocationItemService>(s).UpdateAvailableInPOS(new List<UpdateIsActiveContract> { new UpdateIsActiveContract { Id = productId, IsActive = true } }));
            var categoryId = await NewCategory(s, "Cold");
            // This test sets up no location row for the new category beforehand.
            // UpdateTaxInclusive is expected to leave one that Get then reads as tax inclusive.
            await locationCategories.UpdateTaxInclusive(categoryId, true);
            Assert.True(locationCategories.Get(categoryId).IsTaxInclusive);
            // Delete returns 1 the first time and 0 on a repeat, so deleting twice is not an
            // error.
            Assert.Equal(1, await locationCategories.Delete(categoryId));
            Assert.Equal(0, await locationCategories.Delete(categoryId));
        }

        /// <summary>
        /// Checks duplicate rules and required parts for taxes, discounts and void reasons, all in
        /// one scope s.
        /// </summary>
        [Fact]
        public async Task TaxDiscountVoidReason_RefuseDuplicatesAndMissingParts()
        {
            var productId = await NewProduct("Pie");
            using var s = _fx.CreateScope();
            var taxes = S<ITaxService>(s);
            await taxes.CreateTax(new TaxContract { Name = "State", TaxComponents = new List<TaxContract> { new TaxContract { Name = "S1", Rate = 4 } } });
            // S1 is the name of State's component, and a new tax with that name is refused, so
            // component names count in the duplicate check.
            await Assert.ThrowsAsync<ModelInvalidException>(() => taxes.CreateTax(new TaxContract { Name = "S1", Rate = 1 }));
            var state = (await taxes.GetTaxes()).Single(t => t.Name == "State");
            // Rate 6 with no components turns the Combined tax into a Generic one at 6, unlike the
            // 7.5 summed from two components in the first test.
            await taxes.UpdateTax(state.TaxID, new TaxContract { Name = "State", Rate = 6, TaxComponents = new List<TaxContract>() });
            state = await taxes.GetTax(state.TaxID);
            Assert.Equal((6m, TaxType.Generic), (state.Rate, state.TaxType));

            var discounts = S<IDiscountService>(s);
            var bogo = new DiscountContract { Name = "2for1", Value = 100, OrderChannelIds = new List<int> { 1 }, FulfillmentIds = new List<int> { 1 } };
            // Without BuyAnyItemFrom and GetAnyItemFrom the discount is refused with this message.
            Assert.Equal("buyAnyItemFrom and getAnyItemFrom must not be empty", (await Assert.ThrowsAsync<ModelInvalidException>(() => discounts.Create(bogo))).Message);
            bogo.BuyAnyItemFrom = DiscountBuyItemFrom.Item;
            bogo.GetAnyItemFrom = DiscountGetItemFrom.Order;
            // Both lists hold a duplicate, and the stored discount is expected to hold channel 1
            // once and productId once.
            bogo.BuyIds = new List<Guid> { productId, productId };
            bogo.OrderChannelIds = new List<int> { 1, 1 };
            await discounts.Create(bogo);
            // Creating the same discount again is refused by its name.
            Assert.Equal("duplicate name", (await Assert.ThrowsAsync<ModelInvalidException>(() => discounts.Create(bogo))).Message);
            var stored = (await discounts.All(true)).Single(d => d.Name == "2for1");
            Assert.Equal(1, stored.OrderChannelIds.Single());
            using (var u = _fx.CreateScope())
                await S<IDiscountService>(u).Update(stored.DiscountID, bogo);
            // The flag is set by name, as for products, and One reads it back.
            await discounts.UpdateFlag(stored.DiscountID, "IsActive", true);
            // stored was read before the Update above, so this checks what Create kept: productId
            // once out of the two given.
            Assert.Equal(productId, stored.BuyIds.Single());
            Assert.True((await discounts.One(stored.DiscountID)).IsActive);

            var reasons = S<IVoidCompReasonService>(s);
            // Creating the returned reason again, with its id, is refused with status 400. After
            // deletion, GetVoidReason throws NotFoundException.
            var reason = await reasons.CreateVoidCompReason(new VoidCompReasonContract { Name = "Spilled", Percentage = 100 });
            Assert.Equal(400, (await Assert.ThrowsAsync<HttpResponseException>(() => reasons.CreateVoidCompReason(reason))).Status);
            await reasons.DeleteVoidReasons(new List<Guid> { reason.VoidCompReasonID });
            await Assert.ThrowsAsync<NotFoundException>(() => reasons.GetVoidReason(reason.VoidCompReasonID));
        }

        /// <summary>
        /// A built-in menu keeps its name on Update and takes only the colour, and DeleteMany does
        /// not remove it.
        /// </summary>
        [Fact]
        public async Task Menu_BuiltInMenuTakesOnlyAColourAndIsNotDeleted()
        {
            var productId = await NewProduct("Bun");
            var userMenu = Guid.NewGuid();
            using (var s = _fx.CreateScope())
            {
                // At least one built-in (not user-defined) menu must be seeded, or First throws.
                var builtIn = (await S<IMenuService>(s).All()).First(m => !m.IsUserDefinedMenu);
                await S<IMenuService>(s).Update(builtIn.MenuID, new MenuContract { Name = "Renamed", DefaultMenuItemBGColor = "#123456" });
                // A menu item is added straight through the context, so the check below can show
                // that DeleteMany left the menu's items in place.
                S<DefaultDbContext>(s).MenuItems.Add(new MenuItem { MenuID = builtIn.MenuID, ItemID = productId });
                await S<DefaultDbContext>(s).SaveChangesAsync();
                await S<IMenuService>(s).Create(new MenuContract { MenuID = userMenu, Name = "Brunch", MenuItems = new List<MenuItemContract>() });
                // Both a built-in menu and a user menu are passed, but only the built-in one is
                // checked afterwards.
                await S<IMenuService>(s).DeleteMany(new[] { builtIn.MenuID, userMenu });
            }
            using (var s = _fx.CreateScope())
            {
                // The menu is found by the colour set above, which tells it apart from other
                // built-in menus, and its name is expected to be unchanged.
                var builtIn = (await S<IMenuService>(s).All()).First(m => !m.IsUserDefinedMenu && m.DefaultMenuItemBGColor == "#123456");
                Assert.NotEqual("Renamed", builtIn.Name);
                Assert.Contains((await S<IMenuService>(s).One(builtIn.MenuID)).MenuItems, mi => mi.ItemID == productId);
            }
        }
    }
}

/*
 * Checks the tax service's calculations using unsaved TaxCode objects built in memory. The
 * positional flags of CreateTaxTransaction are paired as follows: the first is true for a
 * tax-inclusive amount, and the last is true with CollectedBehaviour or false with PayedBehaviour.
 * The line-level tests run through SpreadTransactions, which feeds each line's result back into
 * the list before the next call. Because of that, rounding can be carried from one line to the
 * next. Two tests save codes through ITaxCodeService instead, using the GST and FRE codes already
 * in the company file.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using VALNEVIK.Huxley.API;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Enums;
using VALNEVIK.Huxley.API.Services.Accounting;
using VALNEVIK.Huxley.API.Services.Entities;
using VALNEVIK.Huxley.BusinessLayer.Entities;
using VALNEVIK.Huxley.Services.Tax;
using VALNEVIK.Huxley.ValidationFramework;
using Xunit;

namespace Huxley.Services.Tests
{
    public class TaxServiceTests : IClassFixture<TestCompanyFile>
    {
        /// <summary>
        /// Every calculation uses this one date.
        /// </summary>
        private static readonly DateTime Date = new DateTime(2026, 7, 1);
        private readonly TestCompanyFile _file;
        private readonly ITaxService _service;

        public TaxServiceTests(TestCompanyFile file)
        {
            _file = file;
            _service = file.Application.CreateService<ITaxService>(file.CompanyFile);
        }

        /// <summary>
        /// Builds an unsaved code with 10-style percentage rates, proportional calculation, money
        /// rounding and both behaviours set to 1. Each test picks distinct ids so that components
        /// can be matched by TaxCodeId.
        /// </summary>
        private static TaxCode Code(int id, double rate, string method = "BasicProportional", string rounding = "RoundMoney",
            TaxCodeType type = TaxCodeType.GST)
        {
            return new TaxCode { Id = id, Code = "T" + id, Rate = rate, CalculationMethod = method, RoundingMethod = rounding,
                TaxCodeType = (short)type, CollectedBehaviour = 1, PayedBehaviour = 1 };
        }

        /// <summary>
        /// Fails unless the transaction has exactly one component, and returns that component.
        /// Being a method group, it also serves as a Select projection.
        /// </summary>
        private static ITaxTransactionComponent Single(ITaxTransaction transaction)
        {
            return Assert.Single(transaction.Component);
        }

        [Fact]
        public void CreateTaxTransaction_AddsTaxToAnExclusiveAmountAndTakesItOutOfAnInclusiveOne()
        {
            var gst = Code(1, 10);

            // Worked numbers: an exclusive 100 at 10% gives tax 10 on a basis of 100. An inclusive
            // 110 gives a basis of 110 / 1.1 = 100 and tax of 10. The inclusive results are
            // compared to 10 places because the division can leave a decimal tail.
            var exclusive = Single(_service.CreateTaxTransaction(gst, Date, 100m, false, true));
            var inclusive = Single(_service.CreateTaxTransaction(gst, Date, 110m, true, true));

            Assert.Equal(10m, exclusive.Amount.Value);
            Assert.Equal(100m, exclusive.TaxBasisAmount.Value);
            Assert.Equal(10m, inclusive.Amount.Value, 10);
            Assert.Equal(100m, inclusive.TaxBasisAmount.Value, 10);
            Assert.IsType<ClaimableComponent>(exclusive);
            Assert.IsType<TaxService>(_file.Application.CreateService<ITaxServiceLocal>(_file.CompanyFile));
        }

        [Fact]
        public void CreateTaxTransaction_ConsolidatedCodeHasAComponentPerChildCode()
        {
            // The children add up to 15%, so 115 inclusive leaves a basis of 100. That gives
            // components of 10 and 5, in the order the children were added.
            var consolidated = Code(10, 0, "BasicConsolidated", type: TaxCodeType.Consolidated);
            consolidated.ChildrenCalculationCollection.Add(Code(11, 10));
            consolidated.ChildrenCalculationCollection.Add(Code(12, 5));

            var transaction = _service.CreateTaxTransaction(consolidated, Date, 115m, true, true);

            Assert.Equal(new[] { 10m, 5m }, transaction.Component.Select(c => decimal.Round(c.Amount.Value, 10)));
            Assert.Equal(new[] { 11, 12 }, transaction.Component.Select(c => c.TaxCodeId));
        }

        [Theory]
        [InlineData(70000, 5946)]
        [InlineData(50000, 0)]
        public void CreateTaxTransaction_ThresholdCodeTaxesOnlyThePartAboveTheThreshold(decimal exclusiveAmount, decimal tax)
        {
            // The expected tax fits (amount × 1.1 − 57180) × 0.33 / 1.1. For 70000 that is (77000
            // − 57180) × 0.3 = 5946. For 50000 the amount is 55000, which is below the threshold,
            // so the tax is 0.
            var luxury = Code(20, 33, "ProportionalThreshold", type: TaxCodeType.Threshold);
            luxury.Threshold = 57180m;
            luxury.ThresholdRate = 10m;

            var component = Single(_service.CreateTaxTransaction(luxury, Date, exclusiveAmount, false, false));

            Assert.Equal(tax, decimal.Round(component.Amount.Value, 2));
        }

        [Theory]
        [InlineData(50000, 50000, 0)]
        [InlineData(-80000, -73048.12, -6951.88)]
        public void CreateTaxTransaction_ThresholdCodeTakesItsTaxOutOfAnInclusiveAmountBelowTheThreshold_OrOfACredit(decimal inclusiveAmount, decimal basis, decimal tax)
        {
            // For the credit the amounts fit basis B with B + (0.33B − 17154) = 80000. That gives
            // B = 97154 / 1.33 = 73048.12 and tax = 6951.88, with the sign of the credit applied
            // to both. For 50000 there is no tax.
            var luxury = Code(21, 33, "ProportionalThreshold", type: TaxCodeType.Threshold);
            luxury.Threshold = 57180m;
            luxury.ThresholdRate = 10m;

            var component = Single(_service.CreateTaxTransaction(luxury, Date, inclusiveAmount, true, false));

            Assert.Equal((basis, tax), (decimal.Round(component.TaxBasisAmount.Value, 2), decimal.Round(component.Amount.Value, 2)));
        }

        [Fact]
        public void ConsolidatedCode_ReadBackByIdByCodeAndInTheList_HasItsChildCodes()
        {
            // Saves a consolidated code made of two existing codes. It then reads it back three
            // ways, and each way must fill both the child ids and the child codes. Sorting makes
            // the check independent of the order the children come back in.
            var codes = _file.Application.CreateService<ITaxCodeService>(_file.CompanyFile);
            var gst = codes.GetTaxCodeByCode("GST");
            var freeCode = codes.GetTaxCodeByCode("FRE");
            var consolidated = (TaxCode)codes.GetNewItem();
            consolidated.Code = "CON";
            consolidated.Description = "GST and free";
            consolidated.TaxCodeType = (short)TaxCodeType.Consolidated;
            consolidated.CalculationMethod = TaxCodeCalculationMethod.BasicConsolidated;
            consolidated.RoundingMethod = "RoundMoney";
            consolidated.ConsolidatedChildren.Add(new ConsolidatedTaxCode { ChildTaxCodeId = gst.Id });
            consolidated.ConsolidatedChildren.Add(new ConsolidatedTaxCode { ChildTaxCodeId = freeCode.Id });
            var id = codes.InsertItem(consolidated).Id;

            foreach (var read in new[] { codes.GetItemById(id), codes.GetTaxCodeByCode("CON"), codes.GetAllItems().Single(c => c.Id == id) })
            {
                Assert.Equal(new[] { gst.Id, freeCode.Id }, read.Children.OrderBy(c => c));
                Assert.Equal(new[] { "FRE", "GST" }, read.ChildrenCalculationCollection.Select(c => c.Code).OrderBy(c => c));
            }
        }

        [Fact]
        public void DeletingACodeThatAConsolidatedCodeIsMadeOf_IsRefused()
        {
            // Saves a child code and then a parent that contains it. Deleting the child must fail
            // with the consolidated-use code and leave the parent's child list as it was.
            var codes = _file.Application.CreateService<ITaxCodeService>(_file.CompanyFile);
            var child = (TaxCode)codes.GetNewItem();
            child.Code = "CHD";
            child.Description = "Child";
            child.TaxCodeType = (short)TaxCodeType.GST;
            child.CalculationMethod = "BasicProportional";
            child.RoundingMethod = "RoundMoney";
            var childId = codes.InsertItem(child).Id;
            var consolidated = (TaxCode)codes.GetNewItem();
            consolidated.Code = "PAR";
            consolidated.Description = "Parent";
            consolidated.TaxCodeType = (short)TaxCodeType.Consolidated;
            consolidated.CalculationMethod = TaxCodeCalculationMethod.BasicConsolidated;
            consolidated.RoundingMethod = "RoundMoney";
            consolidated.ConsolidatedChildren.Add(new ConsolidatedTaxCode { ChildTaxCodeId = childId });
            var parentId = codes.InsertItem(consolidated).Id;

            var ex = Assert.Throws<HuxleyValidationException>(() => codes.DeleteItem(childId, out _));

            Assert.Contains(ex.Results, r => r.Code == ValidationCodes.DeleteRestrictedTaxCodesUsedOnConsolidatedTaxCode);
            Assert.Equal(new[] { childId }, codes.GetItemById(parentId).Children);
        }

        [Fact]
        public void CreateTaxTransaction_UnknownCalculationMethodIsRefused()
        {
            // An unknown calculation method fails while the transaction is being built, before any
            // rounding happens.
            var ex = Assert.Throws<HuxleyApplicationException>(() => _service.CreateTaxTransaction(Code(30, 10, "NoSuchMethod"), Date, 100m, true));

            Assert.Equal(ExceptionCodes.TaxTransactionBuilderMissing, ex.Code);
        }

        private List<ITaxTransactionComponent> SpreadOverLines(TaxCode code, params decimal[] amounts)
        {
            return SpreadTransactions(code, amounts).Select(Single).ToList();
        }

        private List<ITaxTransaction> SpreadTransactions(TaxCode code, params decimal[] amounts)
        {
            // The LineData arguments other than the amount are held the same on every line. At the
            // start, no line has a tax transaction.
            var lines = amounts.Select((a, i) => new LineData(i, 0, a, 1m, null)).ToList();
            for (var i = 0; i < lines.Count; i++)
            {
                // Each call sees the transactions that earlier lines have already got. This is how
                // the running total is rounded with the remainder carried forward.
                var transaction = _service.CreateTaxTransactionForLineTaxExclusive(lines, i, Date, true, code, null);
                lines[i] = new LineData(i, 0, amounts[i], 1m, transaction);
            }
            return lines.Select(l => l.TaxTransaction).ToList();
        }

        [Fact]
        public void ForLineTaxExclusive_RoundingOfTheRunningTotalLandsOnTheCurrentLine()
        {
            // At 10% the running tax is 0.333, 0.666 and 0.999. Rounded, that is 0.33, 0.67 and
            // 1.00, so each line gets the difference: 0.33, 0.34 and 0.33.
            var taxes = SpreadOverLines(Code(40, 10), 3.33m, 3.33m, 3.33m);

            Assert.Equal(new[] { 0.33m, 0.34m, 0.33m }, taxes.Select(c => c.Amount.Value));
            Assert.Equal(3.33m, taxes[1].TaxBasisAmount.Value);
        }

        [Theory]
        [InlineData("RoundMoney", 3.335, 0.33)]
        [InlineData("Truncate", 199.99, 19)]
        [InlineData("RoundDownNearestDollar", 126, 13)]
        public void ForLineTaxExclusive_TheCodesRoundingMethodRoundsTheTax(string rounding, decimal amount, decimal tax)
        {
            // Worked numbers: 0.3335 becomes 0.33, 19.999 becomes 19, and 12.6 becomes 13.
            var taxes = SpreadOverLines(Code(41, 10, rounding: rounding), amount);

            Assert.Equal(tax, taxes[0].Amount.Value);
        }

        [Fact]
        public void ForLineTaxExclusive_UnknownRoundingMethodIsRefused()
        {
            // An unknown rounding method is refused only when the line path rounds, so the
            // calculation method itself must be a valid one.
            var ex = Assert.Throws<HuxleyApplicationException>(() => SpreadOverLines(Code(42, 10, rounding: "Sideways"), 10m));

            Assert.Equal(ExceptionCodes.RoundingCalculatorMissing, ex.Code);
        }

        [Fact]
        public void ForLineTaxInclusive_TakesTheTaxOutOfTheInclusiveAmount()
        {
            var lines = new List<LineData> { new LineData(0, 0, 0m, 1m, null) };

            // The line's own amount is 0, and the tax comes from the 110 inclusive amount passed
            // in: basis 100, tax 10.
            var component = Single(_service.CreateTaxTransactionForLineTaxInclusive(lines, 0, Date, true, Code(43, 10), 110m, null));

            Assert.Equal(10m, component.Amount.Value);
            Assert.Equal(100m, component.TaxBasisAmount.Value, 10);
        }

        [Fact]
        public void ForLineTaxBasis_TaxesTheGivenBasis()
        {
            var lines = new List<LineData> { new LineData(0, 0, 500m, 1m, null) { IsTaxBasisLine = true } };

            // The line amount of 500 is ignored; the 80 passed as basis is taxed at 10% to give 8.
            var component = Single(_service.CreateTaxTransactionForLineTaxBasis(lines, 0, Date, true, Code(44, 10), 80m, null));

            Assert.Equal(8m, component.Amount.Value);
            Assert.Equal(80m, component.TaxBasisAmount.Value);
        }

        [Fact]
        public void ForLine_ALineNumberOutsideTheLinesIsRefused()
        {
            var lines = new List<LineData> { new LineData(0, 0, 10m, 1m, null) };

            // The only line has index 0, so index 1 is out of range and must throw before any tax
            // is worked out.
            Assert.Throws<ArgumentException>(() => _service.CreateTaxTransactionForLineTaxExclusive(lines, 1, Date, true, Code(45, 10), null));
        }

        [Fact]
        public void CreateTaxTransaction_ConsolidatedThresholdCodeTakesBothTaxesOutOfTheInclusivePrice()
        {
            var luxury = Code(50, 33, "ProportionalThreshold", type: TaxCodeType.Threshold);
            luxury.Threshold = 57180m;
            luxury.ThresholdRate = 10m;
            // The expected amounts fit basis B with 1.1B + 0.33B − 17154 = 80000. That gives B =
            // 67939.86, GST 6793.99 and luxury 5266.15. The final assertion checks that basis plus
            // both taxes gives back the 80000 price.
            var consolidated = Code(51, 0, "ConsolidatedThreshold", type: TaxCodeType.Consolidated);
            consolidated.ChildrenCalculationCollection.Add(Code(52, 10));
            consolidated.ChildrenCalculationCollection.Add(luxury);

            var components = _service.CreateTaxTransaction(consolidated, Date, 80000m, true, true).Component.ToList();

            Assert.Equal(new[] { 6793.99m, 5266.15m }, components.Select(c => decimal.Round(c.Amount.Value, 2)));
            Assert.Equal(80000m, decimal.Round(components[0].TaxBasisAmount.Value + components.Sum(c => c.Amount.Value), 2));
        }

        [Fact]
        public void CreateTaxTransaction_WithholdingCodeWithholdsFromThePaymentAtANegativeRate()
        {
            // The 535 payment fits 1000 − 46.5% of 1000. So the basis is 1000, the withheld amount
            // is 465 and the effective tax is −465.
            var withholding = Code(60, 46.5, type: TaxCodeType.Withholding);
            withholding.PayedBehaviour = (int)TransactionType.Payed;

            var transaction = _service.CreateTaxTransaction(withholding, Date, 535m, true, false);
            var component = Single(transaction);

            Assert.IsType<WithheldComponent>(component);
            Assert.Equal(-465m, decimal.Round(transaction.EffectiveTaxAmount.Value, 2));
            Assert.Equal(1000m, decimal.Round(component.TaxBasisAmount.Value, 2));
            Assert.Equal(465m, decimal.Round(component.Amount.Value, 2));
        }

        [Fact]
        public void CreateTaxTransaction_PostEventTaxIsAddedOnTopOfThePrice()
        {
            var postEvent = Code(70, 10, "PostEventProportional");
            postEvent.CollectedBehaviour = (int)TransactionType.PostEvent;

            // The component records 10 on 100, but the effective amount stays 0 because the tax is
            // added on top of the price.
            var transaction = _service.CreateTaxTransaction(postEvent, Date, 100m, false, true);
            var component = Single(transaction);

            Assert.IsType<PostEventComponent>(component);
            Assert.Equal(0m, transaction.EffectiveTaxAmount.Value);
            Assert.Equal((10m, 100m), (component.Amount.Value, component.TaxBasisAmount.Value));
        }

        [Fact]
        public void CreateTaxTransaction_NoBehaviourOnTheSideMeansNoTax()
        {
            var salesOnly = Code(80, 10);
            salesOnly.PayedBehaviour = (int)TransactionType.None;

            // The payer side is set to None and the call asks for that side, so no components are
            // produced.
            Assert.Empty(_service.CreateTaxTransaction(salesOnly, Date, 100m, true, false).Component);
        }

        [Fact]
        public void ForLineTaxExclusive_EachChildOfAConsolidatedCodeKeepsItsOwnRunningRounding()
        {
            var consolidated = Code(90, 0, "BasicConsolidated", type: TaxCodeType.Consolidated);
            consolidated.ChildrenCalculationCollection.Add(Code(91, 10));
            consolidated.ChildrenCalculationCollection.Add(Code(92, 5));

            // Each child keeps its own running total. The 10% child goes 0.33, 0.34, 0.33. The 5%
            // child rounds 0.1665, 0.333 and 0.4995 to 0.17, 0.33 and 0.50, giving 0.17, 0.16 and
            // 0.17.
            var transactions = SpreadTransactions(consolidated, 3.33m, 3.33m, 3.33m);

            Assert.Equal(new[] { 0.33m, 0.34m, 0.33m }, transactions.Select(t => t.Component.Single(c => c.TaxCodeId == 91).Amount.Value));
            Assert.Equal(new[] { 0.17m, 0.16m, 0.17m }, transactions.Select(t => t.Component.Single(c => c.TaxCodeId == 92).Amount.Value));
        }

        [Fact]
        public void CreateTaxTransaction_ConsolidatedPostEventCodeLeavesNonTaxableChildrenInThePrice()
        {
            var consolidated = Code(95, 0, "ConsolidatedPostEvent", type: TaxCodeType.Consolidated);
            consolidated.ChildrenCalculationCollection.Add(Code(96, 10));
            consolidated.ChildrenCalculationCollection.Add(Code(97, 5, type: TaxCodeType.NonTaxable));

            // Only the 10% child is taken out of the 110, giving a basis of 100 for both
            // components. The non-taxable 5% still appears as a component of 5.
            var components = _service.CreateTaxTransaction(consolidated, Date, 110m, true, true).Component.ToList();

            Assert.Equal(new[] { 10m, 5m }, components.Select(c => decimal.Round(c.Amount.Value, 10)));
            Assert.All(components, c => Assert.Equal(100m, decimal.Round(c.TaxBasisAmount.Value, 10)));
        }

        [Fact]
        public void ForLineTaxExclusive_OfAnOrderLineAttachesTheTaxToTheLine()
        {
            var orderLine = new SaleOrderMiscellaneousLine();
            var lines = new List<LineData> { new LineData(0, 0, 250m, 1m, null) };

            // This overload also stores the same transaction on the order line. Here 250 at 10%
            // gives 25.
            var transaction = _service.CreateTaxTransactionForLineTaxExclusive(orderLine, lines, 0, Date, true, Code(99, 10), null);

            Assert.Same(transaction, orderLine.TaxTransaction);
            Assert.Equal(25m, Single(transaction).Amount.Value);
        }
    }
}

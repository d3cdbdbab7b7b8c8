/*
 * Computes per-line tax transactions for a set of document lines. The tax on each line is the tax
 * on the running total through that line, minus the tax already stored on earlier lines, so the
 * line taxes add up to the tax on the whole. The line-based public methods (tax-exclusive,
 * tax-inclusive and tax-basis) validate the index and build a cumulative amount from earlier
 * LineData entries that use the tax code. They hand a per-unit amount to a builder chosen by the
 * code's CalculationMethod, round the total by its RoundingMethod, and spread the difference over
 * the transaction's components. Inclusive amounts are first converted to exclusive ones, with
 * their own formulas for flat-rate and consolidated codes; consolidated codes then have each child
 * recalculated on the same lines and copied into the parent. Earlier lines must already carry
 * their TaxTransaction, since every running total reads those stored amounts.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using VALNEVIK.Huxley.API.Configuration;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Entities.Lines;
using VALNEVIK.Huxley.API.Services.Accounting;
using VALNEVIK.Huxley.BusinessLayer.Framework.Core;
using VALNEVIK.Huxley.Services.API.EntityServices;
using VALNEVIK.Huxley.Services.API.Entities;
using VALNEVIK.Huxley.Services.Tax.RoundingCalculation;
using VALNEVIK.Huxley.Services.Tax.TaxTransactionBuilders;
using VALNEVIK.Huxley.Utilities;
using VALNEVIK.Huxley.ServiceModel;

namespace VALNEVIK.Huxley.Services.Tax
{
    [RegisterProfiledType(typeof(ITaxService), ProductCode.None, ComplianceRegion.None)]
    [EndpointContract(typeof(ITaxService))]
    public class TaxService : Core.ValidatingService, Services.API.EntityServices.ISAPITaxService
    {
        /// <summary>
        /// Shared by all instances. GetBuilder picks a transaction builder from a tax code's
        /// CalculationMethod and the company file, and every CreateTaxTransaction overload goes
        /// through it.
        /// </summary>
        private static readonly ITaxTransactionBuilderFactory TaxTransactionBuilderFactory = new TaxTransactionBuilderFactory();
        /// <summary>
        /// Shared calculator lookup keyed by a tax code's RoundingMethod; GetRoundingAmount is its
        /// only user in this class.
        /// </summary>
        private static readonly IRoundingCalcultorFactory RoundingCalculatorFactory = new RoundingCalculatorFactory();

        /// <summary>
        /// The builder lookups below read CompanyFile, which is passed on to the base class here.
        /// </summary>
        public TaxService(ICompanyFile companyFile)
            : base(companyFile)
        {
        }

        /// <summary>
        /// Single-unit overload that forwards with a quantity of 1.
        /// </summary>
        public ITaxTransaction CreateTaxTransaction(ITaxCode tc, DateTime lookupDate, decimal amount,
            bool derivedFromTotalTaxInclusiveValue, bool isCollected, IForeignCurrencyDetails foreignCurrencyDetails)
        {
            return CreateTaxTransaction(tc, lookupDate, amount, derivedFromTotalTaxInclusiveValue, isCollected, 1m, foreignCurrencyDetails);
        }

        public ITaxTransaction CreateTaxTransaction(ITaxCode tc, DateTime lookupDate, decimal amount, bool derivedFromTotalTaxInclusiveValue, bool isCollected, decimal quantity, IForeignCurrencyDetails foreignCurrencyDetails)
        {
            // The builder parameter means "amount is exclusive", so the inclusive flag is inverted
            // here: false (amount already exclusive) reaches the builder as true. The first
            // GetTaxTransaction overload relies on this by passing false.
            return TaxTransactionBuilderFactory.GetBuilder(tc.CalculationMethod, CompanyFile).CreateTaxTransaction(tc, lookupDate, amount, !derivedFromTotalTaxInclusiveValue, isCollected, quantity, foreignCurrencyDetails);
        }

        /// <summary>
        /// Same builder call as the public overload, but it carries the business event line and
        /// takes amountIsExclusive directly rather than inverted.
        /// </summary>
        private ITaxTransaction CreateTaxTransaction(IBusinessEventLine businessEventLine, ITaxCode tc, DateTime lookupDate, decimal amount, bool amountIsExclusive, bool isCollected, decimal quantity, IForeignCurrencyDetails foreignCurrencyDetails)
        {
            return TaxTransactionBuilderFactory.GetBuilder(tc.CalculationMethod, CompanyFile)
                .CreateTaxTransaction(businessEventLine, tc, lookupDate, amount, amountIsExclusive, isCollected, quantity, foreignCurrencyDetails);
        }

        /// <summary>
        /// Same builder call as the public overload, but it carries the sale order line and takes
        /// amountIsExclusive directly rather than inverted.
        /// </summary>
        private ITaxTransaction CreateTaxTransaction(ISaleOrderLineBase saleOrderLineBase, ITaxCode tc, DateTime lookupDate, decimal amount, bool amountIsExclusive, bool isCollected, decimal quantity, IForeignCurrencyDetails foreignCurrencyDetails)
        {
            return TaxTransactionBuilderFactory.GetBuilder(tc.CalculationMethod, CompanyFile)
                .CreateTaxTransaction(saleOrderLineBase, tc, lookupDate, amount, amountIsExclusive, isCollected, quantity, foreignCurrencyDetails);
        }

        private static decimal GetRoundingAmount(ITaxCode taxCode, decimal amount)
        {
            // Rounds with the calculator chosen by the code's RoundingMethod; the same method
            // string ("Truncate", "None" or another) also steers the branches in the line methods.
            return RoundingCalculatorFactory.GetCalculator(taxCode.RoundingMethod).Round(amount);
        }

        /// <summary>
        /// Tax-exclusive running total for one code: this line's Amount plus the signed amounts of
        /// earlier lines that use the code. Example: earlier debit lines of 100 and 50 and a debit
        /// current line of 30 give 180.
        /// </summary>
        private static decimal GetTotalToHere(IEnumerable<LineData> lines, int lineNumber, int taxCodeId)
        {
            // Materialises the sequence once so the ElementAt calls here and in
            // GetPreviousLineAmounts use the list indexer instead of re-enumerating.
            var linesList = lines as IList<LineData> ?? lines.ToList();
            var thisLineData = linesList.ElementAt(lineNumber);
            // Earlier lines are summed relative to this line's credit side, so debits and credits
            // in one document net against each other.
            var lineIsCredit = thisLineData.IsCredit;
            return thisLineData.Amount +
                   GetPreviousLineAmounts(linesList, lineNumber, taxCodeId, lineIsCredit);
        }

        /// <summary>
        /// Sums Amount of lines before lineNumber that touch taxCodeId, skipping tax basis lines; a
        /// line with no TaxTransaction never counts. A line on the same credit side adds and one on
        /// the other side subtracts: for a credit current line, an earlier credit of 40 and an
        /// earlier debit of 10 give 30.
        /// </summary>
        private static decimal GetPreviousLineAmounts(IEnumerable<LineData> lines, int lineNumber,
            int taxCodeId, bool lineIsCredit)
        {
            var total = 0m;

            for (var runningTotalIndex = 0; runningTotalIndex < lineNumber; runningTotalIndex++)
            {
                var lineData = lines.ElementAt(runningTotalIndex);

                var containsCurrentTaxCodeTransaction = false;
                if (lineData.TaxTransaction != null)
                {
                    // A line matches if any component is for the code or the transaction's own
                    // code is it. So a child code's running total picks up lines taxed under a
                    // parent whose transaction holds a component for that child.
                    containsCurrentTaxCodeTransaction =
                        lineData.TaxTransaction.Component.Any(component => component.TaxCodeId == taxCodeId) ||
                        lineData.TaxTransaction.TaxCodeId == taxCodeId;
                }

                // Tax basis lines are left out so that amounts entered as a basis never mix into
                // an ordinary line total.
                if (containsCurrentTaxCodeTransaction && !lineData.IsTaxBasisLine)
                {
                    total = lineIsCredit == lineData.IsCredit ? total + lineData.Amount : total - lineData.Amount;
                }
            }

            return total;
        }

        /// <summary>
        /// Sums the stored TaxBasisAmount (TaxBasisAmountForeign when a foreign currency id is set)
        /// of matching components on earlier tax basis lines, for the tax-basis path. Unlike the
        /// other running totals, it applies no credit sign.
        /// </summary>
        private static decimal GetTotalBasisToHere(IEnumerable<LineData> lines, int lineNumber, ITaxCode taxCode,
            IForeignCurrencyDetails foreignCurrencyDetails)
        {
            var total = 0m;

            for (var runningTotalIndex = 0; runningTotalIndex < lineNumber; runningTotalIndex++)
            {
                var lineData = lines.ElementAt(runningTotalIndex);

                if (lineData.TaxTransaction != null && lineData.IsTaxBasisLine)
                {
                    foreach (var component in lineData.TaxTransaction.Component)
                    {
                        // When the transaction's own code matches, every component of that
                        // transaction is added, not only those carrying the code's id.
                        if (component.TaxCodeId == taxCode.Id ||
                            lineData.TaxTransaction.TaxCodeId == taxCode.Id)
                        {
                            total = total  
                                    + ((foreignCurrencyDetails != null && foreignCurrencyDetails.ForeignCurrencyId != null) 
                                        ? component.TaxBasisAmountForeign
                                        : component.TaxBasisAmount.Value);
                        }
                    }
                }
            }

            return total;
        }

        /// <summary>
        /// Tax-inclusive running total: the caller's inclusive amount for this line plus the
        /// inclusive value of earlier lines, rebuilt from their stored amounts and tax.
        /// </summary>
        private static decimal GetInclusiveTotalToHere(IEnumerable<LineData> lines, int lineNumber, int taxCodeId,
            decimal taxInclusiveAmount, IForeignCurrencyDetails foreignCurrencyDetails)
        {
            var lineIsCredit = lines.ElementAt(lineNumber).IsCredit;
            return taxInclusiveAmount + GetInclusiveAmountsForPreviousLines(lines, lineNumber, taxCodeId, lineIsCredit, foreignCurrencyDetails);
        }

        /// <summary>
        /// Rebuilds each earlier non-basis line's tax-inclusive value as its Amount plus its
        /// matching component tax, both signed against the current line's credit side. Example: an
        /// earlier debit line of 100 with a component of 10 contributes 110 for a debit current
        /// line.
        /// </summary>
        private static decimal GetInclusiveAmountsForPreviousLines(IEnumerable<LineData> lines, int lineNumber,
            int taxCodeId, bool lineIsCredit, IForeignCurrencyDetails foreignCurrencyDetails)
        {
            var total = 0m;

            for (var runningTotalIndex = 0; runningTotalIndex < lineNumber; runningTotalIndex++)
            {
                var lineData = lines.ElementAt(runningTotalIndex);
                var containsCurrentTaxCodeTransaction = false;
                if (lineData.TaxTransaction != null && !lineData.IsTaxBasisLine)
                {
                    foreach (var component in lineData.TaxTransaction.Component)
                    {
                        if (component.TaxCodeId == taxCodeId || lineData.TaxTransaction.TaxCodeId == taxCodeId)
                        {
                            containsCurrentTaxCodeTransaction = true;

                            // Foreign documents read AmountForeign so the running total stays in
                            // the document currency.
                            var totalAmount = (foreignCurrencyDetails != null && foreignCurrencyDetails.ForeignCurrencyId != null) 
                                ? component.AmountForeign
                                : component.Amount.Value;

                            // Components on the opposite credit side from the current line are
                            // negated before being applied.
                            var thisTotal = lineIsCredit == lineData.IsCredit
                                ? totalAmount
                                : -totalAmount;

                            //exclude withheld from tax inclusive calculation of subsequent lines
                            if (component is ISAPIWithheldComponent)
                            {
                                // A withheld component enters with the opposite sign to ordinary
                                // components.
                                total -= thisTotal;
                            }
                            else if (!(component is ISAPIPostEventComponent))
                            {
                                // Post-event components are left out entirely; all other matching
                                // components add their signed tax.
                                total += thisTotal;
                            }
                        }
                    }
                }

                // The line Amount is added once per line, and only when at least one component
                // matched, however many components there were.
                if (containsCurrentTaxCodeTransaction)
                {
                    total = lineIsCredit == lineData.IsCredit ? total + lineData.Amount : total - lineData.Amount;
                }
            }

            return total;
        }

        /// <summary>
        /// Withholding codes return the negated rate, e.g. 20 becomes -20, so the
        /// inclusive-to-exclusive formulas divide by 1 - 0.20.
        /// </summary>
        private static decimal GetTaxRateWithSign(ISAPITaxCode taxCode, DateTime lookupDate)
        {
            if (!taxCode.IsWithholding)
            {
                return taxCode.GetRateByDateTime(lookupDate);
            }

            return -taxCode.GetRateByDateTime(lookupDate);
        }

        /// <summary>
        /// Runs before any ElementAt call. It throws on an empty line set, a negative index, an
        /// index past the last line (lineNumber 3 with 3 lines fails) and a positive code id with
        /// no code.
        /// </summary>
        private static void CheckParameters(int lineCount, int lineNumber, int taxCodeId, ITaxCode taxCode)
        {
            if (lineCount == 0)
            {
                throw new ArgumentException("No lines");
            }

            if (lineNumber < 0)
            {
                throw new ArgumentException("Line number less than 0");
            }

            if (lineNumber > lineCount - 1)
            {
                throw new ArgumentException("Line number greater than the number of lines");
            }

            if (taxCodeId > 0 && taxCode == null)
            {
                throw new ArgumentException("Specified tax code must exist");
            }
        }

        public ITaxTransaction CreateTaxTransactionForLineTaxExclusive(IEnumerable<LineData> lines, int lineNumber,
            DateTime date, bool isCollected, ITaxCode taxCode, IForeignCurrencyDetails foreignCurrencyDetails)
        {
            // Public exclusive entry: with no overriding totals, the cumulative amount comes from
            // the lines and the line basis is the line's own Amount.
            return CreateTaxTransactionForLineTaxExclusive(lines, lineNumber, date, isCollected, taxCode, null, null, foreignCurrencyDetails);
        }

        /// <summary>
        /// Shared exclusive path. A supplied totalTaxExclusiveAmount replaces the computed running
        /// total, and a supplied exclusiveAmount replaces the line's Amount as the basis handed to
        /// allocation; the inclusive child recalculation supplies both.
        /// </summary>
        private ITaxTransaction CreateTaxTransactionForLineTaxExclusive(IEnumerable<LineData> lines,
            int lineNumber, DateTime date, bool isCollected, ITaxCode taxCode, decimal? totalTaxExclusiveAmount, decimal? exclusiveAmount, IForeignCurrencyDetails foreignCurrencyDetails)
        {
            CheckParameters(lines.Count(), lineNumber, taxCode.Id, taxCode);

            var totalTaxExclusiveAmountResult = totalTaxExclusiveAmount.HasValue ? totalTaxExclusiveAmount.Value : GetTotalToHere(lines, lineNumber, taxCode.Id);

            // With Truncate, the taxable amounts themselves are rounded before tax is computed,
            // not only the tax afterwards.
            if (taxCode.RoundingMethod == "Truncate")
            {
                totalTaxExclusiveAmountResult = GetRoundingAmount(taxCode, totalTaxExclusiveAmountResult);
                if (exclusiveAmount != null)
                {
                    exclusiveAmount = GetRoundingAmount(taxCode, (decimal)exclusiveAmount);
                }
            }           

            decimal totalTax;
            int taxTransactionComponentCount;
            // Builds a transaction on the whole running total, not just this line, split into this
            // line's ItemCount units; totalTax is the tax on everything through this line.
            var taxTransaction = GetTaxTransaction(taxCode, totalTaxExclusiveAmountResult, date, lines.ElementAt(lineNumber).ItemCount,
                isCollected, foreignCurrencyDetails, out totalTax, out taxTransactionComponentCount);
            // Tax already stored on earlier lines for this code, to be subtracted from the
            // cumulative tax.
            var accumulatedAmount = GetAccumulatedAmount(lines, lineNumber, taxCode.Id, foreignCurrencyDetails);

            // Any method but None rounds the cumulative tax, so rounding happens once on the total
            // rather than line by line.
            if (taxCode.RoundingMethod != "None")
            {
                totalTax = GetRoundingAmount(taxCode, totalTax);
            }

            // This line carries whatever the rounded cumulative tax has not yet put on earlier
            // lines. At 10% with half-up cent rounding, two lines of 1.04 get 0.10, then 0.21 -
            // 0.10 = 0.11.
            var thisTax = totalTax - accumulatedAmount;
            // The basis written to components is this line's own exclusive amount, not the running
            // total.
            AllocateTaxToThisLine(totalTax, thisTax, taxTransaction, taxTransactionComponentCount, exclusiveAmount != null ? (decimal)exclusiveAmount : lines.ElementAt(lineNumber).Amount, foreignCurrencyDetails);

            // Consolidated parents then have each child component replaced by a figure
            // recalculated on that child's own running total.
            if (taxCode.CodeType == TaxCodeType.ConsolidatedString)
            {
                CalculateChildAmountsAndUpdateParent(lines, lineNumber, date, isCollected, taxCode, taxTransaction, foreignCurrencyDetails);
            }
             
            return taxTransaction;
        }

        public ITaxTransaction CreateTaxTransactionForLineTaxExclusive(IBusinessEventLine businessEventLine,
            IEnumerable<LineData> lines, int lineNumber, DateTime date, bool isCollected, ITaxCode taxCode, IForeignCurrencyDetails foreignCurrencyDetails)
        {
            // Same steps as the private exclusive path, except that the builder also receives the
            // business event line and no totals can be overridden.
            CheckParameters(lines.Count(), lineNumber, taxCode.Id, taxCode);
            var totalTaxExclusiveAmount = GetTotalToHere(lines, lineNumber, taxCode.Id);
            if (taxCode.RoundingMethod == "Truncate")
            {
                totalTaxExclusiveAmount = GetRoundingAmount(taxCode, totalTaxExclusiveAmount);
            }

            decimal totalTax;
            int taxTransactionComponentCount;

            // This GetTaxTransaction overload passes the event line on to the builder with
            // amountIsExclusive true.
            var taxTransaction = GetTaxTransaction(businessEventLine, taxCode, totalTaxExclusiveAmount, date, lines.ElementAt(lineNumber).ItemCount,
                isCollected, foreignCurrencyDetails, out totalTax, out taxTransactionComponentCount);
            var accumulatedAmount = GetAccumulatedAmount(lines, lineNumber, taxCode.Id, foreignCurrencyDetails);

            if (taxCode.RoundingMethod != "None")
            {
                totalTax = GetRoundingAmount(taxCode, totalTax);
            }

            var thisTax = totalTax - accumulatedAmount;
            AllocateTaxToThisLine(totalTax, thisTax, taxTransaction, taxTransactionComponentCount, lines.ElementAt(lineNumber).Amount, foreignCurrencyDetails);

            if (taxCode.CodeType == TaxCodeType.ConsolidatedString)
            {
                CalculateChildAmountsAndUpdateParent(lines, lineNumber, date, isCollected, taxCode, taxTransaction, foreignCurrencyDetails);
            }

            return taxTransaction;
        }

        public ITaxTransaction CreateTaxTransactionForLineTaxExclusive(ISaleOrderLineBase saleOrderLineBase,
            IEnumerable<LineData> lines, int lineNumber, DateTime date, bool isCollected, ITaxCode taxCode, IForeignCurrencyDetails foreignCurrencyDetails)
        {
            // Same steps as the private exclusive path, except that the builder also receives the
            // sale order line and no totals can be overridden.
            CheckParameters(lines.Count(), lineNumber, taxCode.Id, taxCode);
            var totalTaxExclusiveAmount = GetTotalToHere(lines, lineNumber, taxCode.Id);
            if (taxCode.RoundingMethod == "Truncate")
            {
                totalTaxExclusiveAmount = GetRoundingAmount(taxCode, totalTaxExclusiveAmount);
            }

            decimal totalTax;
            int taxTransactionComponentCount;

            var taxTransaction = GetTaxTransaction(saleOrderLineBase, taxCode, totalTaxExclusiveAmount, date, lines.ElementAt(lineNumber).ItemCount,
                isCollected, foreignCurrencyDetails, out totalTax, out taxTransactionComponentCount);
            var accumulatedAmount = GetAccumulatedAmount(lines, lineNumber, taxCode.Id, foreignCurrencyDetails);

            if (taxCode.RoundingMethod != "None")
            {
                totalTax = GetRoundingAmount(taxCode, totalTax);
            }

            var thisTax = totalTax - accumulatedAmount;
            AllocateTaxToThisLine(totalTax, thisTax, taxTransaction, taxTransactionComponentCount, lines.ElementAt(lineNumber).Amount, foreignCurrencyDetails);

            if (taxCode.CodeType == TaxCodeType.ConsolidatedString)
            {
                CalculateChildAmountsAndUpdateParent(lines, lineNumber, date, isCollected, taxCode, taxTransaction, foreignCurrencyDetails);
            }

            return taxTransaction;
        }

        /// <summary>
        /// Tax-basis path: the caller supplies this line's taxable basis instead of its Amount, and
        /// running totals read only earlier tax basis lines. Example at 10%: an earlier basis of
        /// 200 and this basis of 100 give tax on 300, less the tax stored on the earlier basis
        /// lines.
        /// </summary>
        public ITaxTransaction CreateTaxTransactionForLineTaxBasis(IEnumerable<LineData> lines, int lineNumber,
            DateTime date, bool isCollected, ITaxCode taxCode, decimal taxBasis, IForeignCurrencyDetails foreignCurrencyDetails)
        {
            CheckParameters(lines.Count(), lineNumber, taxCode.Id, taxCode);

            var totalTaxExclusiveAmount = GetTotalBasisToHere(lines, lineNumber, taxCode,
                foreignCurrencyDetails) + taxBasis;

            if (taxCode.RoundingMethod == "Truncate")
            {
                totalTaxExclusiveAmount = GetRoundingAmount(taxCode, totalTaxExclusiveAmount);
            }

            decimal totalTax;
            int taxTransactionComponentCount;
            var taxTransaction = GetTaxTransaction(taxCode, totalTaxExclusiveAmount, date, lines.ElementAt(lineNumber).ItemCount,
                isCollected, foreignCurrencyDetails, out totalTax, out taxTransactionComponentCount);
            // Only components whose own TaxCodeId matches are counted here, unlike the exclusive
            // accumulator, which also matches on the transaction's code.
            var accumulatedAmount = GetAccumulatedBasisAmount(lines, lineNumber, taxCode.Id, 
                foreignCurrencyDetails);

            if (taxCode.RoundingMethod != "None")
            {
                totalTax = GetRoundingAmount(taxCode, totalTax);
            }

            var thisTax = totalTax - accumulatedAmount;
            // Allocation is given the cumulative basis, so the loop below must overwrite each
            // component's basis with this line's own figure.
            AllocateTaxToThisLine(totalTax, thisTax, taxTransaction, taxTransactionComponentCount, totalTaxExclusiveAmount, foreignCurrencyDetails);
            // For foreign documents, the foreign basis is taxBasis and the local basis is taxBasis
            // divided by the exchange rate (1 when the rate is null), rounded to local currency:
            // 150 at rate 1.5 gives 100.
            foreach (var taxTransactionComponent in taxTransaction.Component)
            {
                if (foreignCurrencyDetails != null)
                {
                    if (foreignCurrencyDetails.ForeignCurrencyId != null)
                    {
                        taxTransactionComponent.TaxBasisAmountForeign = taxBasis;
                        taxTransactionComponent.TaxBasisAmount.Value = RoundingUtility.RoundLocalCurrency 
                            (taxBasis / (foreignCurrencyDetails.CurrencyExchangeRate ?? 1m));
                        // Skips the local-only assignment below, which would overwrite the
                        // converted local basis.
                        continue;
                    }
                }
                taxTransactionComponent.TaxBasisAmount.Value = taxBasis;                
            }

            if (taxCode.CodeType == TaxCodeType.ConsolidatedString)
            {
                CalculateChildAmountsAndUpdateParent(lines, lineNumber, date, isCollected, taxCode, taxTransaction, foreignCurrencyDetails);
            }

            return taxTransaction;
        }

        /// <summary>
        /// For each child of a consolidated code, runs the full exclusive path for that child over
        /// the same lines, then copies the first component tax of the child's transaction into the
        /// parent component with the child's id. A child with no matching parent component is
        /// computed and not used, and a child that is itself consolidated recurses through this
        /// path.
        /// </summary>
        private void CalculateChildAmountsAndUpdateParent(IEnumerable<LineData> lines, int lineNumber,
            DateTime date, bool isCollected, ITaxCode taxCode, ITaxTransaction taxTransaction, IForeignCurrencyDetails foreignCurrencyDetails)
        {
            foreach (var childTc in taxCode.ChildrenCalculationCollection)
            {
                var childTransaction = CreateTaxTransactionForLineTaxExclusive(lines, lineNumber, date, isCollected, childTc, foreignCurrencyDetails);
                var taxChildId = childTc.Id;
                var childTaxTransactionComponent =
                    taxTransaction.Component.FirstOrDefault(t => t.TaxCodeId == taxChildId);

                if (childTaxTransactionComponent != null)
                {
                    if (foreignCurrencyDetails != null)
                    {
                        if (foreignCurrencyDetails.ForeignCurrencyId != null)
                        {

                            // Foreign values are set first and local ones derived from them, so
                            // both currencies follow the child's foreign figure.
                            childTaxTransactionComponent.AmountForeign = childTransaction.Component.First().AmountForeign;
                            ((ISAPITaxTransactionComponent) childTaxTransactionComponent).CalculatedTaxAmountForeign = childTaxTransactionComponent.AmountForeign;
                            ((ISAPITaxTransactionComponent) childTaxTransactionComponent).SetLocalValuesFromForeign(foreignCurrencyDetails);
                            continue;
                        }

                    }
                    // CalculatedTaxAmount is set to mirror Amount, so both hold the child's
                    // recalculated tax.
                    childTaxTransactionComponent.Amount.Value = childTransaction.Component.First().Amount.Value;
                    ((ISAPITaxTransactionComponent) childTaxTransactionComponent).CalculatedTaxAmount.Value = childTaxTransactionComponent.Amount.Value;
                }
            }
        }

        /// <summary>
        /// Sums TaxBasisAmount (the foreign value when a currency id is set) of matching components
        /// on earlier non-basis lines, with no credit sign. The inclusive child recalculation adds
        /// this sum to the line's exclusive amount to get a child running total.
        /// </summary>
        private static decimal GetExclusiveBasisAmountsForPrevLines(
            IEnumerable<LineData> lines, int lineNumber, int taxCodeId, IForeignCurrencyDetails foreignCurrencyDetails)
        {
            var total = 0m;

            for (int runningTotalIndex = 0; runningTotalIndex < lineNumber; runningTotalIndex++)
            {
                var lineData = lines.ElementAt(runningTotalIndex);
                if (lineData.TaxTransaction != null && !lineData.IsTaxBasisLine)
                {
                    foreach (var component in lineData.TaxTransaction.Component)
                    {
                        if (component.TaxCodeId == taxCodeId || lineData.TaxTransaction.TaxCodeId == taxCodeId)
                        {
                            total = total 
                                + ((foreignCurrencyDetails != null && foreignCurrencyDetails.ForeignCurrencyId != null) 
                                    ? component.TaxBasisAmountForeign
                                    : component.TaxBasisAmount.Value);
                        }
                    }
                }
            }
            return total;
        }

        /// <summary>
        /// Inclusive-path variant: each child's running total is this line's tax-exclusive amount
        /// plus the stored bases of earlier lines, and that line amount is also the child's basis.
        /// Besides the tax, the child's basis is copied into the parent component.
        /// </summary>
        private void CalculateChildAmountsAndUpdateParent(IEnumerable<LineData> lines, int lineNumber, 
            DateTime date, bool isCollected, ITaxCode taxCode, ITaxTransaction taxTransaction, 
            decimal exclusiveAmount, IForeignCurrencyDetails foreignCurrencyDetails)
        {
            foreach (var childTc in taxCode.ChildrenCalculationCollection)
            {
                // Example: an exclusive amount of 100 here and earlier stored child bases of 200
                // give a child running total of 300.
                var totalTaxExclusiveAmount = exclusiveAmount + GetExclusiveBasisAmountsForPrevLines(lines, lineNumber, childTc.Id, foreignCurrencyDetails);

                // Goes through the private overload so that the supplied totals replace the
                // line-based ones.
                var childTransaction = CreateTaxTransactionForLineTaxExclusive(lines, lineNumber, date, isCollected, childTc, totalTaxExclusiveAmount, exclusiveAmount, foreignCurrencyDetails);
                var taxChildId = childTc.Id;
                var childTaxTransactionComponent =
                    taxTransaction.Component.FirstOrDefault(t => t.TaxCodeId == taxChildId);

                if (childTaxTransactionComponent != null)
                {
                    if (foreignCurrencyDetails != null)
                    {
                        if (foreignCurrencyDetails.ForeignCurrencyId != null)
                        {

                            childTaxTransactionComponent.AmountForeign = childTransaction.Component.First().AmountForeign;
                            childTaxTransactionComponent.TaxBasisAmountForeign = childTransaction.Component.First().TaxBasisAmountForeign;
                            ((ISAPITaxTransactionComponent)childTaxTransactionComponent).CalculatedTaxAmountForeign = childTaxTransactionComponent.AmountForeign;
                            ((ISAPITaxTransactionComponent)childTaxTransactionComponent).SetLocalValuesFromForeign(foreignCurrencyDetails);
                            continue;
                        }

                    }
                    childTaxTransactionComponent.Amount.Value = childTransaction.Component.First().Amount.Value;
                    childTaxTransactionComponent.TaxBasisAmount.Value = childTransaction.Component.First().TaxBasisAmount.Value;
                    ((ISAPITaxTransactionComponent)childTaxTransactionComponent).CalculatedTaxAmount.Value = childTaxTransactionComponent.Amount.Value;
                }
            }
        }

        /// <summary>
        /// Writes this line's tax onto the components. With more than one counted component and
        /// non-zero total tax, the first count - 1 components get thisTax times their share of
        /// totalTax, and later ones take the remainder, so the parts sum to thisTax exactly.
        /// Example: components of 5 and 7 in a total of 12, with thisTax 6, get 2.50 and 3.50.
        /// </summary>
        private static void AllocateTaxToThisLine(decimal totalTax, decimal thisTax, ITaxTransaction taxTransaction, int taxTransactionComponentCount, 
            decimal taxExclusiveLineAmount, IForeignCurrencyDetails foreignCurrencyDetails)
        {
            var remainder = thisTax;

            // The cast gives access to the Calculated and SetLocalValuesFromForeign members; as a
            // LINQ Cast, it throws on a component of another type when that component is reached.
            var componentsTaxLocal = taxTransaction.Component.Cast<ISAPITaxTransactionComponent>();
            // Starts at 1 so that the proportional split runs count - 1 times before the remainder
            // branch.
            int addedComponents = 1;

            foreach (var component in componentsTaxLocal)
            {
                decimal taxAmount;
                var basisAmount = taxExclusiveLineAmount;
                if (taxTransactionComponentCount > 1 && totalTax != 0.0m)
                {
                    if (addedComponents < taxTransactionComponentCount)
                    {
                        // Shares come from the amounts that the builder, or the child rounding in
                        // GetTaxTransaction, left on the components, in the document currency.
                        var existingCalculatedTaxAmountLocal = ((foreignCurrencyDetails != null && foreignCurrencyDetails.ForeignCurrencyId != null) 
                            ? component.AmountForeign 
                            : component.Amount.Value);
                        
                        // Rounded to 2 decimal places whatever the code's RoundingMethod is; any
                        // rounding difference lands in the remainder.
                        taxAmount = RoundingUtility.Round(thisTax*existingCalculatedTaxAmountLocal/totalTax, 2);
                        remainder -= taxAmount;
                        addedComponents++;
                    }
                    else 
                    {
                        taxAmount = remainder;
                    }
                }
                else if (taxExclusiveLineAmount == 0m)
                {
                    // A zero line amount, with a single component or zero total tax, gives zero
                    // tax and zero basis even when the running total still has tax owing.
                    taxAmount = 0m;
                    basisAmount = 0m;
                }
                else
                {
                    // Otherwise the whole difference goes on the component.
                    taxAmount = thisTax;
                }

                if (foreignCurrencyDetails != null)
                {
                    if (foreignCurrencyDetails.ForeignCurrencyId != null)
                    {
                        // Foreign documents store the foreign figures and derive local ones from
                        // them; the local assignments below are skipped.
                        component.AmountForeign = taxAmount;
                        component.CalculatedTaxAmountForeign = taxAmount;
                        component.TaxBasisAmountForeign = basisAmount;
                        component.SetLocalValuesFromForeign(foreignCurrencyDetails);
                        continue;                                                
                    }
                
                }

                component.Amount.Value = taxAmount;
                component.CalculatedTaxAmount.Value = taxAmount;
                component.TaxBasisAmount.Value = basisAmount;
            }
        }

        /// <summary>
        /// Signed sum of tax already stored for the code on earlier non-basis lines, in foreign
        /// currency when a currency id is set; a transaction whose own code matches contributes all
        /// of its components. Example: earlier debit lines with 10 and 5, for a debit current line,
        /// give 15.
        /// </summary>
        private static decimal GetAccumulatedAmount(IEnumerable<LineData> lines, int lineNumber, int taxCodeId, IForeignCurrencyDetails foreignCurrencyDetails)
        {
            var linesList = lines;
            var thisLineData = linesList.ElementAt(lineNumber);
            var lineIsCredit = thisLineData.IsCredit;
            var total = 0m;

            for (var runningTotalIndex = 0; runningTotalIndex < lineNumber; runningTotalIndex++)
            {
                var lineData = linesList.ElementAt(runningTotalIndex);

                if (lineData.TaxTransaction != null && !lineData.IsTaxBasisLine)
                {
                    foreach (var component in lineData.TaxTransaction.Component)
                    {
                        if (component.TaxCodeId == taxCodeId || lineData.TaxTransaction.TaxCodeId == taxCodeId)
                        {
                            var totalAmount = ((foreignCurrencyDetails != null && foreignCurrencyDetails.ForeignCurrencyId != null) 
                                ? component.AmountForeign 
                                : component.Amount.Value);

                            total = lineIsCredit == lineData.IsCredit ? total + totalAmount : total - totalAmount;
                        }
                    }
                }
            }

            return total;
        }

        /// <summary>
        /// Converts an inclusive amount to an exclusive one, using the combined child rates for
        /// consolidated codes and the code's own signed rate otherwise.
        /// </summary>
        private decimal GetTaxExclusiveAmount(ITaxCode taxCode, DateTime dateToday, decimal totalTaxInclusiveAmount, decimal quantity)
        {
            if (taxCode.CodeType == TaxCodeType.ConsolidatedString)
            {
                return GetTaxExclusiveValueConsolidated(taxCode, dateToday, totalTaxInclusiveAmount, quantity);
            }
            return GetTaxExclusiveValue((ISAPITaxCode) taxCode, dateToday, totalTaxInclusiveAmount, quantity);
        }

        /// <summary>
        /// Creates the transaction for a cumulative exclusive amount and reports totalTax for this
        /// code and how many components went into it. The amount is split into quantity units: 300
        /// with quantity 3 becomes 3 units of 100, while quantity 0 sends the whole amount as 1
        /// unit.
        /// </summary>
        private ITaxTransaction GetTaxTransaction(ITaxCode taxCode, decimal taxExclusiveAmount, DateTime date,
            decimal quantity, bool isCollected, IForeignCurrencyDetails foreignCurrencyDetails, out decimal totalTax, out int taxTransactionComponentCount)
        {
            var taxExclusiveUnitAmount = quantity == 0m ? taxExclusiveAmount : taxExclusiveAmount/quantity;
            var taxQuantity = quantity == 0m ? 1m : quantity;
            // false means "not derived from an inclusive total"; the public overload inverts it,
            // so the builder sees an exclusive amount, as in the other two overloads.
            var taxTransaction = CreateTaxTransaction(taxCode, date, taxExclusiveUnitAmount, false, isCollected, taxQuantity, foreignCurrencyDetails);

            totalTax = 0.0m;
            taxTransactionComponentCount = 0;

            // add on the taxtransaction amount component for the current taxcode only
            var foreignCurrency = (foreignCurrencyDetails != null && foreignCurrencyDetails.ForeignCurrencyId != null);
            foreach (var tcComponent in taxTransaction.Component)
            {
                var existingCalculatedTaxAmountLocal = foreignCurrency
                    ? tcComponent.AmountForeign
                    : tcComponent.Amount.Value;

                // Components for the code itself are summed unrounded; the caller rounds the
                // total.
                if (tcComponent.TaxCodeId == taxCode.Id)
                {
                    totalTax += existingCalculatedTaxAmountLocal;
                    ++taxTransactionComponentCount;
                }
                else if (taxCode.CodeType == TaxCodeType.ConsolidatedString)
                {
                    // tax inclusive consolidated codes get GST removed before calculating PST, 
                    // so need to round the child codes now, as the parent tax code is not rounded

                    // create a copy of TC Component so we can use in linq in next line
                    var tcComponent1 = tcComponent;
                    // Child components are rounded by the matching child code's own method and
                    // written back, so both the total and the shares used by AllocateTaxToThisLine
                    // reflect rounded child figures.
                    existingCalculatedTaxAmountLocal = GetRoundingAmount(
                        taxCode.ChildrenCalculationCollection.FirstOrDefault(
                            x => x.Id == tcComponent1.TaxCodeId), 
                        existingCalculatedTaxAmountLocal);

                    if (foreignCurrency)
                    {
                        tcComponent.AmountForeign = existingCalculatedTaxAmountLocal;
                        // The local amount is the foreign one divided by the exchange rate (1 when
                        // the rate is null), rounded to local currency: 15 at rate 1.5 gives 10.
                        tcComponent.Amount.Value = RoundingUtility.RoundLocalCurrency
                            (existingCalculatedTaxAmountLocal
                                / (foreignCurrencyDetails.CurrencyExchangeRate ?? 1m));
                    }
                    else
                    {
                        tcComponent.Amount.Value = existingCalculatedTaxAmountLocal;
                    }

                    totalTax += existingCalculatedTaxAmountLocal;
                    ++taxTransactionComponentCount;
                }
            }
            return taxTransaction;
        }

        /// <summary>
        /// Business event variant of GetTaxTransaction: the same totalling, with the event line
        /// passed to the builder.
        /// </summary>
        private ITaxTransaction GetTaxTransaction(IBusinessEventLine businessEventLine, ITaxCode taxCode, decimal taxExclusiveAmount, DateTime date,
            decimal quantity, bool isCollected, IForeignCurrencyDetails foreignCurrencyDetails, out decimal totalTax, out int taxTransactionComponentCount)
        {
            var taxExclusiveUnitAmount = quantity == 0m ? taxExclusiveAmount : taxExclusiveAmount / quantity;
            var taxQuantity = quantity == 0m ? 1m : quantity;
            // true goes straight to the builder as amountIsExclusive.
            var taxTransaction = CreateTaxTransaction(businessEventLine, taxCode, date, taxExclusiveUnitAmount, true, isCollected, taxQuantity, foreignCurrencyDetails);

            totalTax = 0.0m;
            taxTransactionComponentCount = 0;

            // add on the taxtransaction amount component for the current taxcode only
            var foreignCurrency = (foreignCurrencyDetails != null && foreignCurrencyDetails.ForeignCurrencyId != null);
            foreach (var tcComponent in taxTransaction.Component)
            {
                var existingCalculatedTaxAmountLocal = foreignCurrency
                    ? tcComponent.AmountForeign
                    : tcComponent.Amount.Value;

                if (tcComponent.TaxCodeId == taxCode.Id)
                {
                    totalTax += existingCalculatedTaxAmountLocal;
                    ++taxTransactionComponentCount;
                }
                else if (taxCode.CodeType == TaxCodeType.ConsolidatedString)
                {
                    // tax inclusive consolidated codes get GST removed before calculating PST, 
                    // so need to round the child codes now, as the parent tax code is not rounded

                    // create a copy of TC Component so we can use in linq in next line
                    var tcComponent1 = tcComponent;
                    existingCalculatedTaxAmountLocal = GetRoundingAmount(taxCode.ChildrenCalculationCollection.FirstOrDefault(x => x.Id == tcComponent1.TaxCodeId), existingCalculatedTaxAmountLocal);

                    if (foreignCurrency)
                    {
                        tcComponent.AmountForeign = existingCalculatedTaxAmountLocal;
                        tcComponent.Amount.Value = RoundingUtility.RoundLocalCurrency
                            (existingCalculatedTaxAmountLocal 
                                / (foreignCurrencyDetails.CurrencyExchangeRate ?? 1m));
                    }
                    else
                    {
                        tcComponent.Amount.Value = existingCalculatedTaxAmountLocal;
                    }
                    totalTax += existingCalculatedTaxAmountLocal;
                    ++taxTransactionComponentCount;
                }
            }
            return taxTransaction;
        }

        /// <summary>
        /// Sale order variant of GetTaxTransaction: the same totalling, with the sale order line
        /// passed to the builder.
        /// </summary>
        private ITaxTransaction GetTaxTransaction(ISaleOrderLineBase saleOrderLineBase, ITaxCode taxCode, decimal taxExclusiveAmount, DateTime date,
            decimal quantity, bool isCollected, IForeignCurrencyDetails foreignCurrencyDetails, out decimal totalTax, out int taxTransactionComponentCount)
        {
            var taxExclusiveUnitAmount = quantity == 0m ? taxExclusiveAmount : taxExclusiveAmount / quantity;
            var taxQuantity = quantity == 0m ? 1m : quantity;
            var taxTransaction = CreateTaxTransaction(saleOrderLineBase, taxCode, date, taxExclusiveUnitAmount, true, isCollected, taxQuantity, foreignCurrencyDetails);

            totalTax = 0.0m;
            taxTransactionComponentCount = 0;

            // add on the taxtransaction amount component for the current taxcode only
            var foreignCurrency = (foreignCurrencyDetails != null && foreignCurrencyDetails.ForeignCurrencyId != null);
            foreach (var tcComponent in taxTransaction.Component)
            {
                var existingCalculatedTaxAmountLocal = foreignCurrency 
                    ? tcComponent.AmountForeign
                    : tcComponent.Amount.Value;

                if (tcComponent.TaxCodeId == taxCode.Id)
                {
                    totalTax += existingCalculatedTaxAmountLocal;
                    ++taxTransactionComponentCount;
                }
                else if (taxCode.CodeType == TaxCodeType.ConsolidatedString)
                {
                    // tax inclusive consolidated codes get GST removed before calculating PST, 
                    // so need to round the child codes now, as the parent tax code is not rounded

                    // create a copy of TC Component so we can use in linq in next line
                    var tcComponent1 = tcComponent;
                    existingCalculatedTaxAmountLocal = GetRoundingAmount(taxCode.ChildrenCalculationCollection.FirstOrDefault(x => x.Id == tcComponent1.TaxCodeId), existingCalculatedTaxAmountLocal);

                    if (foreignCurrency)
                    {
                        tcComponent.AmountForeign = existingCalculatedTaxAmountLocal;
                        tcComponent.Amount.Value = RoundingUtility.RoundLocalCurrency
                            (existingCalculatedTaxAmountLocal 
                                / (foreignCurrencyDetails.CurrencyExchangeRate ?? 1m));
                    }
                    else
                    {
                        tcComponent.Amount.Value = existingCalculatedTaxAmountLocal;
                    }
                    totalTax += existingCalculatedTaxAmountLocal;
                    ++taxTransactionComponentCount;
                }
            }
            return taxTransaction;
        }

        /// <summary>
        /// Signed sum of tax stored on earlier tax basis lines for components whose own TaxCodeId
        /// matches. Non-basis lines are ignored, so basis lines and ordinary lines keep separate
        /// running totals.
        /// </summary>
        private static decimal GetAccumulatedBasisAmount(IEnumerable<LineData> lines, int lineNumber, int taxCodeId, IForeignCurrencyDetails foreignCurrencyDetails)
        {
            var linesList = lines;
            var thisLineData = linesList.ElementAt(lineNumber);
            var lineIsCredit = thisLineData.IsCredit;
            var total = 0m;

            for (var runningTotalIndex = 0; runningTotalIndex < lineNumber; runningTotalIndex++)
            {
                var lineData = linesList.ElementAt(runningTotalIndex);

                if (lineData.TaxTransaction != null && lineData.IsTaxBasisLine)
                {
                    foreach (var component in lineData.TaxTransaction.Component)
                    {
                        if (component.TaxCodeId == taxCodeId)
                        {
                            var totalAmount = ((foreignCurrencyDetails != null && foreignCurrencyDetails.ForeignCurrencyId != null) 
                                ? component.AmountForeign 
                                : component.Amount.Value);

                            total = lineIsCredit == lineData.IsCredit ? total + totalAmount : total - totalAmount;
                        }
                    }
                }
            }

            return total;
        }

        /// <summary>
        /// Removes tax from an inclusive amount. Ordinary codes divide by 1 + rate: 110 at 10%
        /// gives 100, and 80 with a 20% withholding rate gives 100.
        /// </summary>
        private decimal GetTaxExclusiveValue(ISAPITaxCode taxCode, DateTime date, decimal inclusiveAmount, decimal quantity)
        {
            decimal taxExclusiveAmount;
            var taxPercentage = GetTaxRateWithSign(taxCode, date) / 100m;

            if (taxCode.CodeType != TaxCodeType.FlatRateString)
            {
                // Calculate the taxable value
                taxExclusiveAmount = inclusiveAmount / (1m + taxPercentage);
            }
            else
            {
                // Flat-rate codes tax only the part of a unit amount above a threshold. The
                // threshold is stated inclusive of ThresholdRate and converted to exclusive here:
                // 110 at a 10% threshold rate gives 100.
                var thresholdPercentage = taxCode.ThresholdRate / 100m;
                var threshold = RoundingUtility.Abs(taxCode.Threshold / (1 + thresholdPercentage));

                // A quantity of 0 is treated as 1 so the per-unit divisions below stay defined.
                quantity = quantity == 0.0m ? 1.0m : quantity;

                // Calculate the taxable value
                if (RoundingUtility.Abs(inclusiveAmount / quantity) > threshold)
                {
                    // Example: rate 25%, threshold 100, one unit at 235 inclusive gives (235 + 100
                    // × 0.25) / 1.25 = 208, and 208 + (208 - 100) × 0.25 = 235. The per-unit
                    // result is scaled back up by quantity.
                    taxExclusiveAmount =
                        ((RoundingUtility.Abs(inclusiveAmount / quantity) + taxCode.Threshold / (1 + thresholdPercentage) * taxPercentage) / (1 + taxPercentage)) *
                        quantity;
                    // The formula works on absolute unit amounts, so the sign of a negative input
                    // is restored here.
                    if (inclusiveAmount/quantity < 0)
                    {
                        taxExclusiveAmount *= -1;
                    }
                }
                else
                {
                    // At or below the threshold, the amount is returned unchanged.
                    taxExclusiveAmount = inclusiveAmount;
                }
            }

            return taxExclusiveAmount;
        }

        /// <summary>
        /// Inclusive-to-exclusive conversion for consolidated codes. The rates of children that are
        /// neither flat-rate nor import duty are summed, so children at 5% and 7% turn 112 into
        /// 100. A flat-rate child switches on the threshold adjustment below.
        /// </summary>
        private decimal GetTaxExclusiveValueConsolidated(ITaxCode taxCode, DateTime date, decimal inclusiveAmount, 
            decimal quantity)
        {
            var isWithTurnOver = false;
            var totalPercentage = 0.0m;

            foreach (var childTaxCode in taxCode.ChildrenCalculationCollection)
            {
                if (childTaxCode.CodeType != TaxCodeType.FlatRateString)
                {
                    if (childTaxCode.CodeType != TaxCodeType.ImportDutyString)
                    {
                        totalPercentage += GetTaxRateWithSign((ISAPITaxCode)childTaxCode, date)/100m;
                    }
                }
                else
                {
                    isWithTurnOver = true;
                }
            }
            // Calculate the taxable value
            var taxExclusiveAmount = inclusiveAmount / (1m + totalPercentage);
            // Without a flat-rate child, or below its threshold, the plain division result is
            // returned.
            var taxableValue = taxExclusiveAmount;
            if (isWithTurnOver)
            {
                // Calculate the taxable value
                foreach (var childTaxCode in taxCode.ChildrenCalculationCollection)
                {
                    if (childTaxCode.CodeType == TaxCodeType.FlatRateString)
                    {
                        // The threshold rate is read from the parent code, while the threshold
                        // amount comes from the child.
                        var thresholdPercentage = taxCode.ThresholdRate/100m;
                        var taxPercentage = GetTaxRateWithSign((ISAPITaxCode)childTaxCode, date) / 100m;
                        var threshold = RoundingUtility.Abs(childTaxCode.Threshold / (1 + thresholdPercentage));

                        quantity = quantity == 0.0m ? 1.0m : quantity;

                        // Calculate the taxable value
                        if (RoundingUtility.Abs(taxExclusiveAmount/quantity) > threshold)
                        {
                            // Above the threshold, the divisor combines the flat-rate child's rate
                            // with the summed other rates. With several flat-rate children, the
                            // last one above its threshold sets the value.
                            taxableValue =
                                ((inclusiveAmount/quantity + threshold*taxPercentage)*quantity)/
                                (1 + taxPercentage + totalPercentage);
                        }
                    }
                }
            }
            return taxableValue;
        }
        
        /// <summary>
        /// Inclusive entry: builds the inclusive running total, converts it to exclusive, and then
        /// follows the exclusive steps, taxing the cumulative amount and subtracting tax already on
        /// earlier lines.
        /// </summary>
        public ITaxTransaction CreateTaxTransactionForLineTaxInclusive(IEnumerable<LineData> lines, int lineNumber, 
            DateTime date, bool isCollected, ITaxCode taxCode, decimal taxInclusiveAmount, IForeignCurrencyDetails foreignCurrencyDetails)
        {
            CheckParameters(lines.Count(), lineNumber, taxCode.Id, taxCode);

            var totalTaxInclusiveAmount = GetInclusiveTotalToHere(lines, lineNumber, taxCode.Id, 
                taxInclusiveAmount, foreignCurrencyDetails);

            // The conversion uses this line's ItemCount as the quantity, which affects flat-rate
            // thresholds.
            var totalTaxExclusiveAmount = GetTaxExclusiveAmount(taxCode, date, totalTaxInclusiveAmount, lines.ElementAt(lineNumber).ItemCount);
            if (taxCode.RoundingMethod == "Truncate")
            {
                totalTaxExclusiveAmount = GetRoundingAmount(taxCode, totalTaxExclusiveAmount);
            }

            // Calculate the total amount of tax including the amount of tax for the lines we are adding and up to the line we are on
            decimal totalTax;
            int taxTransactionComponentCount;
            var taxTransaction = GetTaxTransaction(taxCode, totalTaxExclusiveAmount, date, lines.ElementAt(lineNumber).ItemCount,
                isCollected, foreignCurrencyDetails, out totalTax, out taxTransactionComponentCount);

            // Get the tax accumulated amount
            var accumulatedAmount = GetAccumulatedAmount(lines, lineNumber, taxCode.Id, foreignCurrencyDetails);

            if (taxCode.RoundingMethod != "None")
            {
                totalTax = GetRoundingAmount(taxCode, totalTax);
            }

            var thisTax = totalTax - accumulatedAmount;

            // This line's own exclusive amount, converted separately from the running total,
            // becomes the basis written to components and the starting amount for child
            // recalculation.
            var taxExclusiveLineAmount = GetTaxExclusiveAmount(taxCode, date, taxInclusiveAmount, lines.ElementAt(lineNumber).ItemCount);

            AllocateTaxToThisLine(totalTax, thisTax, taxTransaction, taxTransactionComponentCount, taxExclusiveLineAmount, foreignCurrencyDetails);

            if (taxCode.CodeType == TaxCodeType.ConsolidatedString)
            {
                // Uses the overload that feeds taxExclusiveLineAmount to each child as both its
                // running-total start and its basis.
                CalculateChildAmountsAndUpdateParent(lines, lineNumber, date, isCollected, taxCode, taxTransaction, taxExclusiveLineAmount, foreignCurrencyDetails);
            }

            return taxTransaction;
        }
    }
}

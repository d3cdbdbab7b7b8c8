/*
 * Converts draft sale lines into sale event lines in two steps per line. First the sale event
 * service creates a blank line of the kind given by the line type. Then a mapper chosen by layout
 * copies fields onto it. Item layout fills price, quantity and discount fields for service and
 * item lines, while service layout copies only amount, account, description and job. Both steps
 * look up static dictionaries keyed by integer constants, and a type or layout missing from them
 * skips that step without error.
 */
using System;
using System.Collections.Generic;
using VALNEVIK.Huxley.API.Entities.Lines;
using VALNEVIK.Huxley.API.Services.Accounting;
using VALNEVIK.Huxley.BusinessLayer.Entities;
using VALNEVIK.Huxley.BusinessLayer.Entities.Interfaces;

namespace VALNEVIK.Huxley.Services.Drafts.Mapping.Lines
{
    public static class DraftToSaleEventLines
    {
        /// <summary>
        /// Maps each supported line type to the service call that creates an empty line of that
        /// kind. Any other type produces no line.
        /// </summary>
        private static readonly Dictionary<int, Func<ISaleEventService, ISaleEventLineBase>> _lineBaseCreators = new Dictionary<int, Func<ISaleEventService, ISaleEventLineBase>>
        {
            { LineType.Service, service => service.GetNewLine() },
            { LineType.Item, service => service.GetNewItemLine() },
            { LineType.Header, service => service.GetNewHeaderLine() }
        };

        /// <summary>
        /// The mappers cast the draft and target lines to the concrete classes implied by
        /// draftLine.Type, so the service must return those classes or the cast throws. Fields are
        /// written onto the existing target object.
        /// </summary>
        private static readonly Dictionary<int, Action<DraftSaleEventLineBase, ISaleEventLineBase, bool>> _layoutMapping = new Dictionary<int, Action<DraftSaleEventLineBase, ISaleEventLineBase, bool>>
        {
            {
                ItemLayout.Item,
                (draftLine, saleEventLineBase, isTaxInclusive) =>
                {
                    switch (draftLine.Type)
                    {
                        case LineType.Service:
                            saleEventLineBase = MapServiceLineForItemLayout((DraftSaleEventLine) draftLine,
                                (SaleEventLine) saleEventLineBase, isTaxInclusive);
                            break;
                        case LineType.Item:
                            saleEventLineBase = MapSingleItemLine((DraftSaleEventItemLine) draftLine,
                                (SaleEventItemLine) saleEventLineBase, isTaxInclusive);
                            break;
                        case LineType.Header:
                            saleEventLineBase = MapSingleHeaderLine(draftLine,
                                (SaleEventHeaderLine) saleEventLineBase);
                            break;
                    }
                }
            },
            {
                ItemLayout.Service,
                (draftLine, saleEventLineBase, _) =>
                {
                    // Under service layout only service and header lines are filled. An item line
                    // keeps the blank state the service created it with.
                    switch (draftLine.Type)
                    {
                        case LineType.Service:
                            saleEventLineBase = MapSingleServiceLine(draftLine, (SaleEventLine) saleEventLineBase);
                            break;
                        case LineType.Header:
                            saleEventLineBase = MapSingleHeaderLine(draftLine,
                                (SaleEventHeaderLine) saleEventLineBase);
                            break;
                    }
                }
            }
        };

        public static IList<ISaleEventLineBase> MapSaleEventLineItems(
            IList<IDraftSaleEventLineBase> draftSaleEventLines, IList<ISaleEventLineBase> saleEventLinesBase,
            ISaleEventService saleEventService, bool? isTaxInclusive, int? layout)
        {
            var saleEventLines = new List<ISaleEventLineBase>();
            // Each draft element is cast to DraftSaleEventLineBase, so the list may hold only
            // instances of that class.
            foreach (DraftSaleEventLineBase draftSaleEventLine in draftSaleEventLines)
            {
                ISaleEventLineBase saleEventLineBase =
                    GetSaleEventLineBase(draftSaleEventLine, saleEventLinesBase, saleEventService);
                // A null layout falls back to key 17. When the key is not in the mapping table,
                // the created line is added with no fields copied. A null tax-inclusive flag
                // counts as false.
                if (_layoutMapping.TryGetValue(layout ?? 17, out var propType))
                    propType(draftSaleEventLine, saleEventLineBase, isTaxInclusive ?? false);
                // The line is added even when GetSaleEventLineBase returned null for an unknown
                // type. The result therefore keeps one entry per draft line, in order, and some
                // entries may be null.
                saleEventLines.Add(saleEventLineBase);
            }

            return saleEventLines;
        }

        private static ISaleEventLineBase GetSaleEventLineBase(DraftSaleEventLineBase draftSaleEventLine,
            IList<ISaleEventLineBase> saleEventLinesBase, ISaleEventService saleEventService)
        {
            // Unknown line types return null instead of throwing.
            if (!_lineBaseCreators.TryGetValue(draftSaleEventLine.Type, out var createLine))
                return null;
            return createLine(saleEventService);
        }

        private static void MapCommonProperties(DraftSaleEventLineBase draftSaleEventLine, SaleEventLineBase saleEventLine)
        {
            // Amount, account, description and job are the fields shared by every line kind. The
            // other mappers call this first and then set their own fields.
            saleEventLine.Amount = draftSaleEventLine.Amount;
            saleEventLine.AccountId = draftSaleEventLine.AccountId;
            saleEventLine.Description = draftSaleEventLine.Description;
            saleEventLine.JobId = draftSaleEventLine.JobId;
        }

        private static ISaleEventLine MapSingleServiceLine(DraftSaleEventLineBase draftSaleEventLine, SaleEventLine saleEventLine)
        {
            MapCommonProperties(draftSaleEventLine, saleEventLine);
            return saleEventLine;
        }

        private static ISaleEventHeaderLine MapSingleHeaderLine(DraftSaleEventLineBase draftSaleEventLine, SaleEventHeaderLine saleEventHeaderLine)
        {
            MapCommonProperties(draftSaleEventLine, saleEventHeaderLine);
            return saleEventHeaderLine;
        }

        private static ISaleEventItemLine MapSingleItemLine(DraftSaleEventItemLine draftSaleEventLine, SaleEventItemLine saleEventItemLine, bool? isTaxInclusive)
        {
            MapCommonProperties(draftSaleEventLine, saleEventItemLine);
            saleEventItemLine.ItemId = draftSaleEventLine.ItemId;
            saleEventItemLine.PercentDiscount = draftSaleEventLine.PercentDiscount.GetValueOrDefault();
            saleEventItemLine.UnitAmount = draftSaleEventLine.UnitAmount;
            saleEventItemLine.UnitCount = draftSaleEventLine.UnitCount;
            saleEventItemLine.UnitOfMeasure = draftSaleEventLine.UnitOfMeasure;
            // The unit price counts as tax-inclusive only when the sale does. With the flag true
            // and UnitAmount 11.00, UnitAmountInclusive becomes 11.00; with the flag false or
            // null, it is set to null.
            saleEventItemLine.UnitAmountInclusive = !isTaxInclusive.GetValueOrDefault() ? null : draftSaleEventLine.UnitAmount;
            return saleEventItemLine;
        }

        private static ISaleEventLine MapServiceLineForItemLayout(DraftSaleEventLine draftSaleEventLine,
            SaleEventLine saleEventLine, bool? isTaxInclusive)
        {
            MapCommonProperties(draftSaleEventLine, saleEventLine);
            // Unlike the service-layout mapper, this copies discount and quantity fields, and a
            // null PercentDiscount becomes 0.
            saleEventLine.PercentDiscount = draftSaleEventLine.PercentDiscount.GetValueOrDefault();
            saleEventLine.UnitAmount = draftSaleEventLine.UnitAmount;
            saleEventLine.UnitCount = draftSaleEventLine.UnitCount;
            saleEventLine.UnitOfMeasure = draftSaleEventLine.UnitOfMeasure;
            saleEventLine.UnitAmountInclusive = !isTaxInclusive.GetValueOrDefault() ? null : draftSaleEventLine.UnitAmount;
            return saleEventLine;
        }
    }
}

/*
 * Loads card register rows for a batch of card, year and month keys with one query. PrepareCommand
 * uses the PetaPoco Sql builder to build a filter with one OR-joined condition per key.
 * ConvertEntity hands each row to CreateFromDynamic with the CardRegister type. DifferPredicate
 * matches loaded rows back to keys, so keys with no row can get new items.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Services.Entities;
using VALNEVIK.Huxley.BusinessLayer.Entities;
using VALNEVIK.Huxley.BusinessLayer.Entities.ORMs.PetaPoco;
using VALNEVIK.Huxley.Services.API.Entities;

namespace VALNEVIK.Huxley.Services.Entities
{
    internal class CardRegisterServiceBatchSelect : BatchSelectGetItemsBase<ICardRegister, ISAPICardRegister, CardRegisterKey>
    {
        protected override Func<ICardRegister, bool> DifferPredicate(CardRegisterKey key)
        {
            // A row matches a key only when all three parts are equal.
            return x => x.CardId == key.CardId && x.Month == key.Month && x.Year == key.Year;
        }

        protected override ICardRegister ConvertEntity(dynamic dynamicObject)
        {
            return CreateFromDynamic(typeof (CardRegister), dynamicObject);
        }

        protected override void PrepareCommand(IEnumerable<CardRegisterKey> keys, out string sqlStatement, out object[] values)
        {
            var sql = Sql.Builder;
            sql
                .Append(@"SELECT [t0].[RecordID], [t0].[ChangeCtr] , [t0].[CardId], [t0].[Year], [t0].[Month], [t0].[Activity], [t0].[Adjustment]")
                .Append(@"FROM [CardRegister] as [t0]");

            // The first key opens the WHERE clause and each later key is joined with OR. With no
            // keys, no WHERE clause is appended.
            var count = 0;
            foreach(var key in keys)
            {
                // Month is cast to int before it is bound.
                sql.Append(count == 0
                    ? @"WHERE ([t0].[CardId] = @cardid AND [t0].[Year] = @year AND [t0].[Month] = @month)"
                    : @"OR ([t0].[CardId] = @cardid AND [t0].[Year] = @year AND [t0].[Month] = @month)",
                        new {cardid = key.CardId, year = key.Year, month = (int) key.Month});  
                count++;
            }

            sqlStatement = sql.SQL;
            // The builder's arguments are cast to object[], which the base class binds by
            // position.
            values = (object[])sql.Arguments;
        }
    }
}

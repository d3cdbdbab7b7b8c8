/*
 * Applies or reverses a payment across an invoice's installments in place, then recomputes each
 * installment's ScheduleStatus from its ReceivedAmount. Allocate walks installments by ascending
 * InstallmentNumber and Deallocate by descending, both rounding every intermediate amount to local
 * currency through RoundingUtility. The caller's list keeps its order, since both sort into a new
 * list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Enums;
using VALNEVIK.Huxley.Utilities;

namespace VALNEVIK.Huxley.Services.Accounting.Helpers
{
    // Splits a payment amount across a set of payment schedule installments, mutating
    // their ReceivedAmount and ScheduleStatus. Does not persist - the caller saves the changes.
    internal static class PaymentScheduleAllocator
    {
        // Forward allocation — pays installments oldest to newest.
        public static void Allocate(IList<IInvoicePaymentSchedule> schedules, decimal paymentAmount)
        {
            if (schedules == null || schedules.Count == 0)
            {
                return;
            }

            var ordered = schedules.OrderBy(s => s.InstallmentNumber).ToList();

            var remaining = RoundingUtility.RoundLocalCurrency(paymentAmount);

            foreach (var schedule in ordered)
            {
                if (remaining <= 0)
                {
                    break;
                }

                var outstanding = RoundingUtility.RoundLocalCurrency(
                    schedule.ReceivableAmount - schedule.ReceivedAmount);

                // Installments already fully or over paid are skipped and keep their amount.
                if (outstanding <= 0)
                {
                    continue;
                }

                // Example: paying 150 against two installments of 100 with nothing received gives
                // the first 100 (FullyPaid) and the second 50 (PartialPaid).
                var apply = Math.Min(outstanding, remaining);
                schedule.ReceivedAmount = RoundingUtility.RoundLocalCurrency(
                    schedule.ReceivedAmount + apply);
                remaining = RoundingUtility.RoundLocalCurrency(remaining - apply);
            }

            // Any leftover (rare - overpay or caller passed more than receivable) goes to the last installment.
            if (remaining > 0)
            {
                // Example: 250 against two installments of 100 leaves 50 after the loop, so the
                // highest-numbered installment ends at 150 received and is marked FullyPaid.
                var last = ordered[ordered.Count - 1];
                last.ReceivedAmount = RoundingUtility.RoundLocalCurrency(
                    last.ReceivedAmount + remaining);
            }

            RefreshStatuses(ordered);
        }

        // Reverse allocation — undoes a payment by peeling back the most recently paid installment first.
        public static void Deallocate(IList<IInvoicePaymentSchedule> schedules, decimal paymentAmount)
        {
            if (schedules == null || schedules.Count == 0)
            {
                return;
            }

            var ordered = schedules.OrderByDescending(s => s.InstallmentNumber).ToList();

            var remainingToReverse = RoundingUtility.RoundLocalCurrency(paymentAmount);

            foreach (var schedule in ordered)
            {
                if (remainingToReverse <= 0)
                {
                    break;
                }

                // Example: reversing 120 from installments 1 and 2 holding 100 and 50 takes 50
                // from number 2 then 70 from number 1, leaving 30.
                var received = RoundingUtility.RoundLocalCurrency(schedule.ReceivedAmount);

                if (received <= 0)
                {
                    continue;
                }

                var reverse = Math.Min(received, remainingToReverse);
                schedule.ReceivedAmount = RoundingUtility.RoundLocalCurrency(
                    schedule.ReceivedAmount - reverse);
                // Unlike Allocate, any amount still left once every installment is emptied is
                // discarded.
                remainingToReverse = RoundingUtility.RoundLocalCurrency(remainingToReverse - reverse);
            }

            RefreshStatuses(ordered);
        }


        private static void RefreshStatuses(IList<IInvoicePaymentSchedule> schedules)
        {
            foreach (var schedule in schedules)
            {
                // Status depends only on received versus receivable, so an overpaid installment
                // counts as FullyPaid and a negative received amount as NotPaid.
                if (schedule.ReceivedAmount <= 0)
                {
                    schedule.ScheduleStatus = InvoicePaymentScheduleStatus.NotPaid;
                }
                else if (schedule.ReceivedAmount < schedule.ReceivableAmount)
                {
                    schedule.ScheduleStatus = InvoicePaymentScheduleStatus.PartialPaid;
                }
                else
                {
                    schedule.ScheduleStatus = InvoicePaymentScheduleStatus.FullyPaid;
                }
            }
        }
    }
}

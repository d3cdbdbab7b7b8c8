/*
 * Turns one tax transaction component into one or two journal lines for the same absolute amount,
 * with the second line on the opposite side. Callers chain the setters and then call Build, which
 * picks a layout from the component's runtime type. It tests claimable, post-event, withheld and
 * expensed in that order, so a component matching several takes the first, and any other
 * component, including null, yields an empty list. The parameterless Build returns lines attached
 * to nothing, while the overload also appends each line to the given journal transaction as it is
 * created. Setter values persist, so one builder can serve several Build calls.
 */
using System;
using System.Collections.Generic;
using VALNEVIK.Huxley.API;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.Services.API.Core;
using VALNEVIK.Huxley.Services.API.Entities;
using VALNEVIK.Huxley.Services.Entities;

namespace VALNEVIK.Huxley.Services.Accounting.Factories;

internal class TaxTransactionJournalBuilder
{
	/// <summary>
	/// A fresh JournalTransactionService is built on this company file for every line created.
	/// </summary>
	private readonly ISAPICompanyFile CompanyFile;

	private ITaxTransactionComponent _taxTransactionComponent;

	/// <summary>
	/// The base direction, which starts as credit. Each helper flips it for a negative amount, then
	/// gives it to one line and its opposite to the other.
	/// </summary>
	private bool _isCredit = true;

	private string _description;

	/// <summary>
	/// Optional second account for the claimable, withheld and expensed layouts; when it is null
	/// those layouts emit a single line.
	/// </summary>
	private int? _eventAccountId;

	/// <summary>
	/// Required by the post-event and expensed layouts; Build throws HuxleyApplicationException
	/// before creating any line when it is missing.
	/// </summary>
	private int? _lineAccountId;

	public TaxTransactionJournalBuilder(ISAPICompanyFile companyFile)
	{
		CompanyFile = companyFile;
	}

	public TaxTransactionJournalBuilder SetTaxTransactionComponent(ITaxTransactionComponent component)
	{
		_taxTransactionComponent = component;
		return this;
	}

	public TaxTransactionJournalBuilder SetIsCredit(bool isCredit)
	{
		_isCredit = isCredit;
		return this;
	}

	public TaxTransactionJournalBuilder SetDescription(string description)
	{
		_description = description;
		return this;
	}

	public TaxTransactionJournalBuilder SetEventAccountId(int? eventAccountId)
	{
		_eventAccountId = eventAccountId;
		return this;
	}

	public TaxTransactionJournalBuilder SetLineAccountId(int? LineAccountId)
	{
		_lineAccountId = LineAccountId;
		return this;
	}

	/// <summary>
	/// Dispatches to the detached-line helpers; an unmatched component gives an empty list, not an
	/// error.
	/// </summary>
	public IEnumerable<IJournalLine> Build()
	{
		List<IJournalLine> list = new List<IJournalLine>();
		if (_taxTransactionComponent is IClaimableComponent)
		{
			list.AddRange(GetClaimableJournal((IClaimableComponent)_taxTransactionComponent, _isCredit, _description, _eventAccountId));
		}
		else if (_taxTransactionComponent is IPostEventComponent)
		{
			if (!_lineAccountId.HasValue)
			{
				throw new HuxleyApplicationException(ExceptionCodes.SAPIBLExpectedCToOrFromBankAccount, "Line AccountId required.");
			}
			list.AddRange(GetPostEventJournal((IPostEventComponent)_taxTransactionComponent, _isCredit, _description, _eventAccountId, _lineAccountId.Value));
		}
		else if (_taxTransactionComponent is IWithheldComponent)
		{
			list.AddRange(GetWithheldJournal((IWithheldComponent)_taxTransactionComponent, _isCredit, _description, _eventAccountId));
		}
		else if (_taxTransactionComponent is IExpensedComponent)
		{
			if (!_lineAccountId.HasValue)
			{
				throw new HuxleyApplicationException(ExceptionCodes.SAPIBLExpectedCToOrFromBankAccount, "Line AccountId required.");
			}
			list.AddRange(GetExpensedJournal((IExpensedComponent)_taxTransactionComponent, _isCredit, _description, _eventAccountId, _lineAccountId.Value));
		}
		return list;
	}

	/// <summary>
	/// Same dispatch as Build(), but GetNewJournalLine also adds each line to journalTransaction's
	/// JournalLines, so the transaction grows as a side effect and the returned list holds the same
	/// line objects.
	/// </summary>
	public IEnumerable<IJournalLine> Build(ISAPIJournalTransaction journalTransaction)
	{
		List<IJournalLine> list = new List<IJournalLine>();
		if (_taxTransactionComponent is IClaimableComponent)
		{
			list.AddRange(GetClaimableJournal(journalTransaction, (IClaimableComponent)_taxTransactionComponent, _isCredit, _description, _eventAccountId));
		}
		else if (_taxTransactionComponent is IPostEventComponent)
		{
			if (!_lineAccountId.HasValue)
			{
				throw new HuxleyApplicationException(ExceptionCodes.SAPIBLExpectedCToOrFromBankAccount, "Line AccountId required.");
			}
			list.AddRange(GetPostEventJournal(journalTransaction, (IPostEventComponent)_taxTransactionComponent, _isCredit, _description, _eventAccountId, _lineAccountId.Value));
		}
		else if (_taxTransactionComponent is IWithheldComponent)
		{
			list.AddRange(GetWithheldJournal(journalTransaction, (IWithheldComponent)_taxTransactionComponent, _isCredit, _description, _eventAccountId));
		}
		else if (_taxTransactionComponent is IExpensedComponent)
		{
			if (!_lineAccountId.HasValue)
			{
				throw new HuxleyApplicationException(ExceptionCodes.SAPIBLExpectedCToOrFromBankAccount, "Line AccountId required.");
			}
			list.AddRange(GetExpensedJournal(journalTransaction, (IExpensedComponent)_taxTransactionComponent, _isCredit, _description, _eventAccountId, _lineAccountId.Value));
		}
		return list;
	}

	/// <summary>
	/// When the amount is non-zero this always gives two lines: the component's own account on the
	/// side opposite the adjusted direction, and the line account on that direction. Example:
	/// Amount -80 and isCredit true give num 80 and isCredit2 false, so the component account is
	/// credited 80 and the line account debited 80.
	/// </summary>
	private IEnumerable<IJournalLine> GetPostEventJournal(IPostEventComponent posteventComponent, bool isCredit, string description, int? eventAccountId, int lineAccountId)
	{
		List<IJournalLine> list = new List<IJournalLine>();
		// Lines always carry non-negative amounts; the direction follows the sign of the local
		// amount only, and the foreign amount's own sign is dropped.
		decimal num = Math.Abs(posteventComponent.Amount.Value);
		decimal num2 = Math.Abs(((ITaxTransactionComponent)posteventComponent).AmountForeign);
		// A negative amount reverses the requested direction; zero counts as non-negative but is
		// filtered out by the next check.
		bool isCredit2 = ((posteventComponent.Amount.Value >= 0.0m) ? isCredit : (!isCredit));
		// A zero amount produces no lines at all, not a pair of zero lines.
		if (((ITaxTransactionComponent)posteventComponent).Amount.Value != decimal.Zero)
		{
			IJournalLine item = GetNewJournalLine(((IPostableComponent)posteventComponent).AccountId, num, num2, !isCredit2, description);
			list.Add(item);
			IJournalLine item2 = GetNewJournalLine(lineAccountId, num, num2, isCredit2, description);
			list.Add(item2);
		}
		return list;
	}

	/// <summary>
	/// The line account takes the adjusted direction and the event account, when given, takes the
	/// opposite; with no event account only the line-account line is returned.
	/// </summary>
	private IEnumerable<IJournalLine> GetExpensedJournal(IExpensedComponent expensedComponent, bool isCredit, string description, int? eventAccountId, int lineAccountId)
	{
		List<IJournalLine> list = new List<IJournalLine>();
		decimal num = Math.Abs(((ITaxTransactionComponent)expensedComponent).Amount.Value);
		decimal num2 = Math.Abs(((ITaxTransactionComponent)expensedComponent).AmountForeign);
		bool isCredit2 = ((expensedComponent.Amount.Value >= 0.0m) ? isCredit : (!isCredit));
		if (((ITaxTransactionComponent)expensedComponent).Amount.Value != decimal.Zero)
		{
			IJournalLine item = GetNewJournalLine(lineAccountId, num, num2, isCredit2, description);
			list.Add(item);
			if (eventAccountId.HasValue)
			{
				IJournalLine item2 = GetNewJournalLine(eventAccountId.Value, num, num2, !isCredit2, description);
				list.Add(item2);
			}
		}
		return list;
	}

	/// <summary>
	/// The component-account line is built first but appended last, so the event-account line, when
	/// present, leads the returned list. Example: Amount 30 and isCredit true credit the event
	/// account 30 and debit the component account 30.
	/// </summary>
	private IEnumerable<IJournalLine> GetWithheldJournal(IWithheldComponent withheldComponent, bool isCredit, string description, int? eventAccountId)
	{
		List<IJournalLine> list = new List<IJournalLine>();
		decimal num = Math.Abs(((ITaxTransactionComponent)withheldComponent).Amount.Value);
		decimal num2 = Math.Abs(((ITaxTransactionComponent)withheldComponent).AmountForeign);
		bool isCredit2 = ((withheldComponent.Amount.Value >= 0.0m) ? isCredit : (!isCredit));
		if (((ITaxTransactionComponent)withheldComponent).Amount.Value != decimal.Zero)
		{
			IJournalLine newJournalLine = GetNewJournalLine(((IPostableComponent)withheldComponent).AccountId, num, num2, !isCredit2, description);
			if (eventAccountId.HasValue)
			{
				IJournalLine item = GetNewJournalLine(eventAccountId.Value, num, num2, isCredit2, description);
				list.Add(item);
			}
			list.Add(newJournalLine);
		}
		return list;
	}

	/// <summary>
	/// Like the expensed layout but anchored on the component's own account: that line takes the
	/// adjusted direction and the optional event-account line takes the opposite.
	/// </summary>
	private IEnumerable<IJournalLine> GetClaimableJournal(IClaimableComponent claimableComponent, bool isCredit, string description, int? eventAccountId)
	{
		List<IJournalLine> list = new List<IJournalLine>();
		decimal num = Math.Abs(((ITaxTransactionComponent)claimableComponent).Amount.Value);
		decimal num2 = Math.Abs(((ITaxTransactionComponent)claimableComponent).AmountForeign);
		bool isCredit2 = ((claimableComponent.Amount.Value >= 0.0m) ? isCredit : (!isCredit));
		if (((ITaxTransactionComponent)claimableComponent).Amount.Value != decimal.Zero)
		{
			IJournalLine item = GetNewJournalLine(((IPostableComponent)claimableComponent).AccountId, num, num2, isCredit2, description);
			list.Add(item);
			if (eventAccountId.HasValue)
			{
				IJournalLine item2 = GetNewJournalLine(eventAccountId.Value, num, num2, !isCredit2, description);
				list.Add(item2);
			}
		}
		return list;
	}

	/// <summary>
	/// Same layout as the detached post-event overload; each line is appended to journalTransaction
	/// as soon as it is created.
	/// </summary>
	private IEnumerable<IJournalLine> GetPostEventJournal(ISAPIJournalTransaction journalTransaction, IPostEventComponent posteventComponent, bool isCredit, string description, int? eventAccountId, int lineAccountId)
	{
		List<IJournalLine> list = new List<IJournalLine>();
		decimal num = Math.Abs(posteventComponent.Amount.Value);
		decimal num2 = Math.Abs(((ITaxTransactionComponent)posteventComponent).AmountForeign);
		bool isCredit2 = ((posteventComponent.Amount.Value >= 0.0m) ? isCredit : (!isCredit));
		if (((ITaxTransactionComponent)posteventComponent).Amount.Value != decimal.Zero)
		{
			IJournalLine item = GetNewJournalLine(journalTransaction, ((IPostableComponent)posteventComponent).AccountId, num, num2, !isCredit2, description);
			list.Add(item);
			IJournalLine item2 = GetNewJournalLine(journalTransaction, lineAccountId, num, num2, isCredit2, description);
			list.Add(item2);
		}
		return list;
	}

	/// <summary>
	/// Same layout as the detached expensed overload, and the transaction receives the lines in the
	/// same order as the returned list.
	/// </summary>
	private IEnumerable<IJournalLine> GetExpensedJournal(ISAPIJournalTransaction journalTransaction, IExpensedComponent expensedComponent, bool isCredit, string description, int? eventAccountId, int lineAccountId)
	{
		List<IJournalLine> list = new List<IJournalLine>();
		decimal num = Math.Abs(((ITaxTransactionComponent)expensedComponent).Amount.Value);
		decimal num2 = Math.Abs(((ITaxTransactionComponent)expensedComponent).AmountForeign);
		bool isCredit2 = ((expensedComponent.Amount.Value >= 0.0m) ? isCredit : (!isCredit));
		if (((ITaxTransactionComponent)expensedComponent).Amount.Value != decimal.Zero)
		{
			IJournalLine item = GetNewJournalLine(journalTransaction, lineAccountId, num, num2, isCredit2, description);
			list.Add(item);
			if (eventAccountId.HasValue)
			{
				IJournalLine item2 = GetNewJournalLine(journalTransaction, eventAccountId.Value, num, num2, !isCredit2, description);
				list.Add(item2);
			}
		}
		return list;
	}

	private IEnumerable<IJournalLine> GetWithheldJournal(ISAPIJournalTransaction journalTransaction, IWithheldComponent withheldComponent, bool isCredit, string description, int? eventAccountId)
	{
		List<IJournalLine> list = new List<IJournalLine>();
		decimal num = Math.Abs(((ITaxTransactionComponent)withheldComponent).Amount.Value);
		decimal num2 = Math.Abs(((ITaxTransactionComponent)withheldComponent).AmountForeign);
		bool isCredit2 = ((withheldComponent.Amount.Value >= 0.0m) ? isCredit : (!isCredit));
		if (((ITaxTransactionComponent)withheldComponent).Amount.Value != decimal.Zero)
		{
			// This line is appended to the transaction at once, so the transaction gets the
			// component line before the event line, while the returned list has the event line
			// first.
			IJournalLine newJournalLine = GetNewJournalLine(journalTransaction, ((IPostableComponent)withheldComponent).AccountId, num, num2, !isCredit2, description);
			if (eventAccountId.HasValue)
			{
				IJournalLine item = GetNewJournalLine(journalTransaction, eventAccountId.Value, num, num2, isCredit2, description);
				list.Add(item);
			}
			list.Add(newJournalLine);
		}
		return list;
	}

	/// <summary>
	/// Same layout as the detached claimable overload, with lines reaching the transaction in
	/// return-list order.
	/// </summary>
	private IEnumerable<IJournalLine> GetClaimableJournal(ISAPIJournalTransaction journalTransaction, IClaimableComponent claimableComponent, bool isCredit, string description, int? eventAccountId)
	{
		List<IJournalLine> list = new List<IJournalLine>();
		decimal num = Math.Abs(((ITaxTransactionComponent)claimableComponent).Amount.Value);
		decimal num2 = Math.Abs(((ITaxTransactionComponent)claimableComponent).AmountForeign);
		bool isCredit2 = ((claimableComponent.Amount.Value >= 0.0m) ? isCredit : (!isCredit));
		if (((ITaxTransactionComponent)claimableComponent).Amount.Value != decimal.Zero)
		{
			IJournalLine item = GetNewJournalLine(journalTransaction, ((IPostableComponent)claimableComponent).AccountId, num, num2, isCredit2, description);
			list.Add(item);
			if (eventAccountId.HasValue)
			{
				IJournalLine item2 = GetNewJournalLine(journalTransaction, eventAccountId.Value, num, num2, !isCredit2, description);
				list.Add(item2);
			}
		}
		return list;
	}

	/// <summary>
	/// Gets the line from a new JournalTransactionService and adds it to the transaction before
	/// filling it in, so the transaction already holds the line if a later assignment throws.
	/// </summary>
	private IJournalLine GetNewJournalLine(ISAPIJournalTransaction journalTransaction, int accountId, decimal amount, decimal amountForeign, bool isCredit, string description)
	{
		JournalTransactionService journalTransactionService = new JournalTransactionService(CompanyFile);
		IJournalLine newLine = journalTransactionService.GetNewLine();
		((IJournalTransaction)journalTransaction).JournalLines.Add(newLine);
		newLine.AccountId = accountId;
		newLine.AmountForeign = amountForeign;
		newLine.Amount.Value = amount;
		newLine.IsCredit = isCredit;
		newLine.Description = description;
		return newLine;
	}

	/// <summary>
	/// Sets the same fields as the overload above but adds the line to no transaction, leaving
	/// attachment to the caller.
	/// </summary>
	private IJournalLine GetNewJournalLine(int accountId, decimal amount, decimal amountForeign, bool isCredit, string description)
	{
		JournalTransactionService journalTransactionService = new JournalTransactionService(CompanyFile);
		IJournalLine newLine = journalTransactionService.GetNewLine();
		newLine.AccountId = accountId;
		newLine.Amount.Value = amount;
		newLine.AmountForeign = amountForeign;
		newLine.IsCredit = isCredit;
		newLine.Description = description;
		return newLine;
	}
}

/*
 * Exception that carries the outlet transfers that were submitted but not delivered, with a fixed
 * message telling the user where to resend them; the transfers are copied into a list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ValbeVan.Entities;

namespace ValbeVan
{
	[Serializable]
	public class TransferCouldNotBeSentException : Exception
	{
		public TransferCouldNotBeSentException( params OutletTransfer[] transfers )
			: base( "Your transfer was submitted but could not be sent to\nthe receiving outlet,\n\nplease go to Admin > Inventory Management > Pending Transfers\nto resend the transfer." )
		{
			Transfers = transfers.ToList();
		}

		public List<OutletTransfer> Transfers { get; }
	}
}

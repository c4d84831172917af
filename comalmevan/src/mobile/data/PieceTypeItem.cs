/*
 * Parses a piece type from a '+'-separated record of ID, code, signature flag and return flag,
 * plus an optional format. On first use, the format is turned into a compiled regular expression.
 */
using System;

namespace com.almevan.mobile.data
{
	public class PieceTypeItem:IPersistable
	{
		public static readonly System.Type type = typeof(PieceTypeItem);
		public System.String PieceTypeID;
		public System.String PieceCode;
		public System.String RequireSignature;
		public System.String RequireReturn;

		public System.String format;
		public IRegularExpression formatRegExp;
		public PieceTypeItem(System.String text)
		{
			format = "";
			System.String[] info = EcUtil.sSplit(text, "+");
			// Fewer than four parts leaves the four fields null and format empty.
			if (EcUtil.arrayLength((System.Object[]) info) > 3)
			{
				PieceTypeID = info[0];
				PieceCode = info[1];
				RequireSignature = info[2];
				RequireReturn = info[3];
			}
			// optional field for piece format
			if (EcUtil.arrayLength((System.Object[]) info) > 4)
			{
				format = EcUtil.MobileDecode(info[4]);
			}
		}
		public virtual IRegularExpression getFormatRegExp(IApplication app)
		{
			// The compiled expression is cached in formatRegExp. A blank format or a failed
			// factory call returns null, and the next call tries to create it again.
			if (formatRegExp == null && format.Trim().Length > 0)
			{
				try
				{
					formatRegExp = (IRegularExpression) Factory.getInstance(app.getPlatform(), Types.IRegularExpression_t);
				}
				catch (System.Exception exp)
				{
					EcUtil.printStackTrace(exp);
				}
				if (formatRegExp != null)
				{
					formatRegExp.compile(format);
				}
			}
			return formatRegExp;
		}
		public virtual System.String getPersistenceString()
		{
			// Always writes five fields, each followed by "+". The format is MobileEncoded so the
			// constructor can MobileDecode it.
			System.Text.StringBuilder persistenceStr = new System.Text.StringBuilder("");
			com.almevan.compatibility.java.StringBufferExtensions.append(persistenceStr, PieceTypeID + "+");
			com.almevan.compatibility.java.StringBufferExtensions.append(persistenceStr, PieceCode + "+");
			com.almevan.compatibility.java.StringBufferExtensions.append(persistenceStr, RequireSignature + "+");
			com.almevan.compatibility.java.StringBufferExtensions.append(persistenceStr, RequireReturn + "+");
			com.almevan.compatibility.java.StringBufferExtensions.append(persistenceStr, EcUtil.MobileEncode(format, true) + "+");
			return com.almevan.compatibility.java.StringBufferExtensions.toString(persistenceStr);
		}
		public override System.String ToString()
		{
			return PieceCode;
		}
		public virtual System.String toString()
		{
			return PieceCode;
		}
	}
}

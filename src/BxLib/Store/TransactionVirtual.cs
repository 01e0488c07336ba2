namespace BxLib.Store {
	/// <summary>
	/// One purchase paid in a store currency: it takes the price from the currency and gives the
	/// product, or fails when the currency stock is below the price or a buy-once product is
	/// already owned.
	/// </summary>
	public class TransactionVirtual {
		public delegate void ExcecuteDelegate (TransactionVirtual transaction, bool success);

		private float m_price;
		private int m_stock;
		private Product m_product;
		private Currency m_exchange;
		private bool m_buyOnce;

		public TransactionVirtual (float price, int stock, Product product, Currency exchange, bool buyOnce)
		{
			m_price = price;
			m_stock = stock;
			m_product = product;
			m_exchange = exchange;
			m_buyOnce = buyOnce;
		}

		/// <summary>
		/// The currency paid with.
		/// </summary>
		public Currency exchange {
			get {
				return m_exchange;
			}
		}

		public virtual void Excecute (Store store, ExcecuteDelegate callback)
		{
			bool success = false;
			if (!(m_buyOnce && m_product.IsBought ()) && m_exchange.stock >= m_price) {
				m_exchange.stock -= m_price;
				success = store.Give (m_product, m_stock);
			}
			if (callback != null) {
				callback (this, success);
			}
		}
	}
}

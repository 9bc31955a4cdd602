namespace Agilent.TMComponents.Connections
{
	/// <summary>
	/// The intent of this class is to define a the properties of RF Connections. e.g. RF instruments, switch matrices 
	/// and other types ofd RF components have have S-Paramater corresponding to them. The objects of this class can be 
	/// calculated components that would be added to S-Parameter measured from an RF Connection.
	/// The 6114, 6116&6118 cable all have s-parameters and would benefit from this fine grained calculation 
	/// </summary>
	public class RfConnectionElement
	{
		/// <summary>
		/// All four parameters start as NaN, so combining with an element whose values were never
		/// set yields NaN throughout rather than zero.
		/// </summary>
		private double m_s11 = double.NaN;
		private double m_s12 = double.NaN;
		private double m_s21 = double.NaN;
		private double m_s22 = double.NaN;

		public RfConnectionElement()
		{
		}


		/// <summary>
		/// The parameter order is S11, S22, S12, S21, not the numeric order of the properties.
		/// </summary>
		public RfConnectionElement(double s11, double s22, double s12, double s21)
		{

			m_s11 = s11;
			m_s22 = s22;
			m_s12 = s12;
			m_s21 = s21;

		}


		public double S11
		{
			get { return m_s11; }
			set { m_s11 = value; }
		}


		public double S22
		{
			get { return m_s22; }
			set { m_s22 = value; }
		}


		public double S12
		{
			get { return m_s12; }
			set { m_s12 = value; }
		}


		public double S21
		{
			get { return m_s21; }
			set { m_s21 = value; }
		}



		// S-Parameters are only valid when Zb=Za (for single ports) and Zd=Zc, such that, for a two-port, 
		// Z0 = Za = Zb = Zc = Zd. Multiple reflections are ignored in the combination.


		public void CombineElement(RfConnectionElement elementToCombine)
		{
			// This cascades the given element after this one and overwrites this element's values;
			// the argument is left unchanged.
			double newS11,newS12,newS21,newS22;
			double s11b = elementToCombine.S11;
			double s12b = elementToCombine.S12;
			double s21b = elementToCombine.S21;
		    double s22b = elementToCombine.S22;


			// The denominator is 1 - S22a*S11b. If it reaches zero, the result is infinity or NaN
			// and no exception is raised.
			newS11 = m_s11 + m_s12 * s11b * m_s21 / (1 - m_s22 * s11b);
			// Example with real values: S22a = 0.1 and S11b = 0.2 give a denominator of 0.98.
			newS22 = s22b + s21b * m_s22 * s12b / (1 - s11b * m_s22);


			// reverse to make newS12 and newS21
			newS12 = m_s12 * s12b / (1 - s11b * m_s22);
			// Example: S21a = S21b = 0.9 with the 0.98 denominator gives a combined S21 of about
			// 0.8265.
			newS21 = s21b * m_s21 / (1 - m_s22 * s11b);

			// All four new values are computed before any field is written, because each formula
			// reads the old values of this element.
			m_s11 = newS11;
			m_s12 = newS12;
			m_s21 = newS21;
			m_s22 = newS22;

			
		}

	}
}

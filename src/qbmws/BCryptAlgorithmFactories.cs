namespace qbmws
{
	/// <summary>
	/// Maps each algorithm family to its implementation type; every call returns a new instance
	/// bound to the given descriptor.
	/// </summary>
	internal static class BCryptAlgorithmFactories
    {
        public static tznac CreateEcdh(BCryptAlgorithm algorithm)
		{
			return new mzihx(algorithm);
		}

        public static tznac CreateEcdsa(BCryptAlgorithm algorithm)
		{
			return new pcvlo(algorithm);
		}

        public static tznac CreateMlDsa(BCryptAlgorithm algorithm)
		{
			return new mbfuq(algorithm);
		}

        public static tznac CreateDsa(BCryptAlgorithm algorithm)
		{
			return new ornra(algorithm);
		}

        public static tznac CreateRsa(BCryptAlgorithm algorithm)
		{
			return new caxwj(algorithm);
		}

        public static tznac CreateDh(BCryptAlgorithm algorithm)
		{
			return new zskyn(algorithm);
		}

        public static tznac CreateMlKem(BCryptAlgorithm algorithm)
		{
			return new jjllw(algorithm);
		}
    }
}

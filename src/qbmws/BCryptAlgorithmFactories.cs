/*
 * Supplies the factory methods that BCryptAlgorithm descriptors store and call from
 * CreateAlgorithm, one per algorithm family; each builds a new wrapper object around the
 * descriptor it is given.
 */
namespace qbmws
{
	internal static class BCryptAlgorithmFactories
    {
        /// <summary>
        /// Passed as a method group, so each signature must stay compatible with
        /// Func&lt;BCryptAlgorithm, BCryptAsymmetricAlgorithm&gt;.
        /// </summary>
        public static BCryptAsymmetricAlgorithm CreateEcdh(BCryptAlgorithm algorithm)
		{
			return new BCryptEcdh(algorithm);
		}

        public static BCryptAsymmetricAlgorithm CreateEcdsa(BCryptAlgorithm algorithm)
		{
			return new BCryptEcdsa(algorithm);
		}

        public static BCryptAsymmetricAlgorithm CreateMlDsa(BCryptAlgorithm algorithm)
		{
			return new BCryptMlDsa(algorithm);
		}

        public static BCryptAsymmetricAlgorithm CreateDsa(BCryptAlgorithm algorithm)
		{
			return new BCryptDsa(algorithm);
		}

        public static BCryptAsymmetricAlgorithm CreateRsa(BCryptAlgorithm algorithm)
		{
			return new BCryptRsa(algorithm);
		}

        public static BCryptAsymmetricAlgorithm CreateDh(BCryptAlgorithm algorithm)
		{
			return new BCryptDiffieHellman(algorithm);
		}

        public static BCryptAsymmetricAlgorithm CreateMlKem(BCryptAlgorithm algorithm)
		{
			return new BCryptMlKem(algorithm);
		}
    }
}

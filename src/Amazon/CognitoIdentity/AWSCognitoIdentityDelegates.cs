/*
 * Declares a callback type that receives an AmazonCognitoIdentityResult for any response type.
 */
namespace Amazon.CognitoIdentity {
    using Amazon.CognitoIdentity;


	public delegate void AmazonCognitoIdentityCallback<TResponse>(AmazonCognitoIdentityResult<TResponse> result);
} // namespace Amazon.CognitoIdentity

/*
 * Declares two callback types for Cognito Sync results: one takes a plain result, the other a
 * generic result with a typed response.
 */
namespace Amazon.CognitoSync.SyncManager {
    public delegate void AmazonCognitoSyncCallback(AmazonCognitoSyncResult result);

    public delegate void AmazonCognitoSyncCallback<TResponse>(AmazonCognitoSyncResult<TResponse> result);
} // namespace Amazon.CognitoSync.SyncManager

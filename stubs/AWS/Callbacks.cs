// Stand-in for the AWS SDK for Unity's callback forms of the DynamoDB calls: the operation runs as a
// Task, and the callback gets its response, or its exception, on the main thread at the next frame
// (which waits for it, as for HTTP).
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Amazon.DynamoDBv2.Model;
using Amazon.Runtime;
using UnityEngine;

namespace Amazon.Runtime
{
	public delegate void AmazonServiceCallback<TRequest, TResponse>(AmazonServiceResult<TRequest, TResponse> responseObject)
		where TRequest : AmazonWebServiceRequest where TResponse : AmazonWebServiceResponse;

	/// <summary>
	/// Unlike the SDK's result, this stub's result has no Request or state: only Response and
	/// Exception exist, so the callback cannot read back the request it answers.
	/// </summary>
	public class AmazonServiceResult<TRequest, TResponse> where TRequest : AmazonWebServiceRequest where TResponse : AmazonWebServiceResponse
	{
		public TResponse Response { get; internal set; }
		public Exception Exception { get; internal set; }
	}
}

namespace Amazon.DynamoDBv2
{
	public static class DynamoDBCallbacks
	{
		public static void QueryAsync(this IAmazonDynamoDB client, QueryRequest request, AmazonServiceCallback<QueryRequest, QueryResponse> callback)
		{
			Answer(client.QueryAsync(request), callback);
		}

		public static void ScanAsync(this IAmazonDynamoDB client, ScanRequest request, AmazonServiceCallback<ScanRequest, ScanResponse> callback)
		{
			Answer(client.ScanAsync(request), callback);
		}

		public static void UpdateItemAsync(this IAmazonDynamoDB client, UpdateItemRequest request, AmazonServiceCallback<UpdateItemRequest, UpdateItemResponse> callback)
		{
			Answer(client.UpdateItemAsync(request), callback);
		}

		public static void BatchWriteItemAsync(this IAmazonDynamoDB client, Dictionary<string, List<WriteRequest>> requestItems, AmazonServiceCallback<BatchWriteItemRequest, BatchWriteItemResponse> callback)
		{
			Answer(client.BatchWriteItemAsync(requestItems), callback);
		}

		static void Answer<TRequest, TResponse>(Task<TResponse> task, AmazonServiceCallback<TRequest, TResponse> callback)
			where TRequest : AmazonWebServiceRequest where TResponse : AmazonWebServiceResponse
		{
			Loop.Track(task.ContinueWith(t => Loop.Post(() => Loop.Guard(() => callback(new AmazonServiceResult<TRequest, TResponse>
			{
				Response = t.IsCompletedSuccessfully ? t.Result : null,
				Exception = t.Exception?.InnerException ?? (t.IsCanceled ? new TaskCanceledException(t) : null)
			}))), TaskScheduler.Default));
		}
	}
}

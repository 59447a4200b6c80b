// Stand-in for the Amazon DynamoDB service (AWS SDK for .NET): the real AmazonDynamoDBClient with the
// four operations the game calls answered in-process, over one JSON file a table:
// <Application.DataDir>/dynamodb/<TableName>.json, an array of items, one object a row, a JSON number
// for an N attribute and a JSON string for an S attribute: [{"Id": 1, "StartDate": "2024-05-01 00:00:00"}].
// A missing file is an empty table. Everything comes back in one page (no LastEvaluatedKey).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using Amazon.DynamoDBv2.Model;
using Amazon.Runtime;
using UnityEngine;
using Item = System.Collections.Generic.Dictionary<string, Amazon.DynamoDBv2.Model.AttributeValue>;

namespace Amazon.DynamoDBv2
{
	public class LocalDynamoDBClient : AmazonDynamoDBClient
	{
		static readonly object gate = new object();
		static readonly JsonSerializerOptions json = new JsonSerializerOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };

		/// <summary>Primary key of each table the game puts whole items into (a put replaces the item with that key).</summary>
		internal static readonly Dictionary<string, string[]> KeySchema = new Dictionary<string, string[]>
		{
			{ "bp_userlevels", new[] { "Unique_Id", "LevelNo" } }
		};

		public LocalDynamoDBClient() : base(new AnonymousAWSCredentials(), RegionEndpoint.USEast1) { }

		/// <summary>
		/// The cancellation token is ignored here and in the other three operations, whereas the
		/// SDK client can abandon a request when the token is cancelled.
		/// </summary>
		public override Task<QueryResponse> QueryAsync(QueryRequest request, CancellationToken cancellationToken = default)
		{
			return Run(() =>
			{
				// IndexName and Limit are never read. The query always runs over the table itself
				// and returns every match, whereas the service uses the named index and stops at
				// Limit.
				var items = Load(request.TableName).Where(i => Test(request.KeyConditionExpression, i, request.ExpressionAttributeNames, request.ExpressionAttributeValues)).ToList();
				// The range key is the last attribute the key condition names; a hash-only match keeps file order.
				string sortKey = Tokens(request.KeyConditionExpression).Where(t => (t[0] == '#' || char.IsLetter(t[0])) && !IsWord(t, "AND") && !IsWord(t, "BETWEEN")).Select(t => Name(t, request.ExpressionAttributeNames)).LastOrDefault();
				var order = Comparer<Item>.Create((a, b) => Compare(Get(a, sortKey), Get(b, sortKey)) ?? 0);
				items = (request.ScanIndexForward == false ? items.OrderByDescending(i => i, order) : items.OrderBy(i => i, order)).ToList();
				return new QueryResponse { Items = items };
			});
		}

		public override Task<ScanResponse> ScanAsync(ScanRequest request, CancellationToken cancellationToken = default)
		{
			return Run(() => new ScanResponse { Items = Load(request.TableName).Where(i => Test(request.FilterExpression, i, request.ExpressionAttributeNames, request.ExpressionAttributeValues)).ToList() });
		}

		/// <summary>
		/// ReturnValues is ignored and the response never carries Attributes, whereas the service
		/// returns the attributes that ReturnValues asks for.
		/// </summary>
		public override Task<UpdateItemResponse> UpdateItemAsync(UpdateItemRequest request, CancellationToken cancellationToken = default)
		{
			return Run(() =>
			{
				var items = Load(request.TableName);
				var item = items.FirstOrDefault(i => request.Key.All(k => Compare(Get(i, k.Key), k.Value) == 0));
				if (item == null) items.Add(item = new Item(request.Key));
				Update(request, item);
				Save(request.TableName, items);
				return new UpdateItemResponse();
			});
		}

		public override Task<BatchWriteItemResponse> BatchWriteItemAsync(BatchWriteItemRequest request, CancellationToken cancellationToken = default)
		{
			return Run(() =>
			{
				foreach (var table in request.RequestItems)
				{
					// Batch writes are accepted only for tables listed in KeySchema; the service
					// accepts any existing table.
					if (!KeySchema.TryGetValue(table.Key, out var key)) throw new ResourceNotFoundException("Requested resource not found");
					// The 25-request limit is checked per table here, whereas the service caps the
					// whole call at 25 requests across all tables.
					if (table.Value.Count < 1 || table.Value.Count > 25) throw Invalid("a table's write requests must number 1 to 25");
					var items = Load(table.Key);
					foreach (var w in table.Value)
					{
						var put = w.PutRequest?.Item;
						// A DeleteRequest has no PutRequest, so this stub rejects it as a missing
						// key; the service carries the delete out.
						if (put == null || key.Any(k => Get(put, k) == null)) throw Invalid("One of the required keys was not given a value");
						items.RemoveAll(i => key.All(k => Compare(Get(i, k), Get(put, k)) == 0));
						items.Add(new Item(put));
					}
					Save(table.Key, items);
				}
				return new BatchWriteItemResponse { UnprocessedItems = new Dictionary<string, List<WriteRequest>>() };
			});
		}

		static Task<T> Run<T>(Func<T> operation)
		{
			try { lock (gate) return Task.FromResult(operation()); }
			catch (Exception e) { return Task.FromException<T>(e); }
		}

		static AmazonDynamoDBException Invalid(string message) { return new AmazonDynamoDBException(message) { ErrorCode = "ValidationException" }; }

		// ---- expressions: comparisons (=, <, <=, >, >=, BETWEEN) joined by AND; SET and ADD updates ----

		static List<string> Tokens(string expression) { return Regex.Matches(expression ?? "", @"[#:]?[\w.-]+|[<>]=?|=|\S").Select(m => m.Value).ToList(); }

		static bool IsWord(string token, string word) { return string.Equals(token, word, StringComparison.OrdinalIgnoreCase); }

		static string Name(string token, Dictionary<string, string> names)
		{
			if (!token.StartsWith("#")) return token;
			if (names == null || !names.TryGetValue(token, out var name)) throw Invalid("An expression attribute name used in the document path is not defined; attribute name: " + token);
			return name;
		}

		static AttributeValue Get(Item item, string name) { return name != null && item.TryGetValue(name, out var v) ? v : null; }

		static AttributeValue Operand(string token, Item item, Dictionary<string, string> names, Dictionary<string, AttributeValue> values)
		{
			if (token[0] == '#' || char.IsLetter(token[0])) return Get(item, Name(token, names));
			if (token[0] != ':') throw Invalid("Syntax error; token: " + token);
			if (values == null || !values.TryGetValue(token, out var v)) throw Invalid("An expression attribute value used in expression is not defined; attribute value: " + token);
			return v;
		}

		/// <summary>Compares two values of the same type (N as numbers, S as text); null when either is missing or the types differ.</summary>
		static int? Compare(AttributeValue a, AttributeValue b)
		{
			if (a == null || b == null) return null;
			if (a.N != null && b.N != null) return Number(a).CompareTo(Number(b));
			if (a.S != null && b.S != null) return string.CompareOrdinal(a.S, b.S);
			return null;
		}

		static decimal Number(AttributeValue a)
		{
			if (!decimal.TryParse(a.N, NumberStyles.Float, CultureInfo.InvariantCulture, out var d)) throw Invalid("A value provided cannot be converted into a number");
			return d;
		}

		static bool Test(string expression, Item item, Dictionary<string, string> names, Dictionary<string, AttributeValue> values)
		{
			if (expression == null) return true;
			var t = Tokens(expression);
			bool match = true;
			int p = 0;
			Func<AttributeValue> next = () => p < t.Count ? Operand(t[p++], item, names, values) : throw Invalid("Invalid expression: " + expression);
			while (p < t.Count)
			{
				var a = next();
				string op = p < t.Count ? t[p++] : "";
				if (IsWord(op, "BETWEEN"))
				{
					var low = next();
					if (p >= t.Count || !IsWord(t[p++], "AND")) throw Invalid("Invalid expression: " + expression);
					var high = next();
					match &= Compare(a, low) >= 0 && Compare(a, high) <= 0;
				}
				else
				{
					int? c = Compare(a, next());
					match &= op == "=" ? c == 0 : op == "<" ? c < 0 : op == "<=" ? c <= 0 : op == ">" ? c > 0 : op == ">=" ? c >= 0 : throw Invalid("Invalid expression: " + expression);
				}
				if (p < t.Count && !IsWord(t[p++], "AND")) throw Invalid("Invalid expression: " + expression);
			}
			return match;
		}

		static void Update(UpdateItemRequest r, Item item)
		{
			var parts = Regex.Split(r.UpdateExpression ?? "", @"\b(SET|ADD)\b", RegexOptions.IgnoreCase);
			if (parts.Length < 3 || parts[0].Trim() != "") throw Invalid("Invalid UpdateExpression: " + r.UpdateExpression);
			for (int s = 1; s < parts.Length; s += 2)
			{
				bool set = IsWord(parts[s], "SET");
				foreach (var action in parts[s + 1].Split(','))
				{
					var t = Tokens(action);
					if (t.Count != (set ? 3 : 2) || set && t[1] != "=") throw Invalid("Invalid UpdateExpression: " + r.UpdateExpression);
					string name = Name(t[0], r.ExpressionAttributeNames);
					var value = Operand(t[t.Count - 1], item, r.ExpressionAttributeNames, r.ExpressionAttributeValues);
					var old = Get(item, name);
					if (set) item[name] = value;
					else
					{
						if (value.N == null || old != null && old.N == null) throw Invalid("An operand in the update expression has an incorrect data type");
						item[name] = new AttributeValue { N = ((old == null ? 0 : Number(old)) + Number(value)).ToString(CultureInfo.InvariantCulture) };
					}
				}
			}
		}

		// ---- table files ----

		static string PathOf(string table) { return Path.Combine(Application.DataDir, "dynamodb", table + ".json"); }

		static List<Item> Load(string table)
		{
			string path = PathOf(table);
			if (!File.Exists(path)) return new List<Item>();
			return JsonNode.Parse(File.ReadAllText(path)).AsArray().Select(row => row.AsObject().ToDictionary(p => p.Key,
				p => p.Value.GetValueKind() == JsonValueKind.Number ? new AttributeValue { N = p.Value.ToJsonString() } : new AttributeValue { S = (string)p.Value })).ToList();
		}

		static void Save(string table, List<Item> items)
		{
			var rows = items.Select(i => new JsonObject(i.Select(p => KeyValuePair.Create(p.Key, p.Value.N != null ? JsonValue.Create(Number(p.Value)) : p.Value.S != null ? (JsonNode)JsonValue.Create(p.Value.S)
				: throw Invalid("Supplied AttributeValue is empty, must contain exactly one of the supported datatypes")))).ToJsonString(json));
			string text = "[\n" + string.Join(",\n", rows) + "\n]\n";
			Directory.CreateDirectory(Path.GetDirectoryName(PathOf(table)));
			File.WriteAllText(PathOf(table), text);
		}
	}
}

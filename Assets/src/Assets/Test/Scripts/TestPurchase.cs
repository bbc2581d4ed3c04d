/*
 * Holds manual test hooks for server store calls and small performance checks. Start logs in
 * through MessageCreator. The OnGUI buttons send referrer, elite-conversion and receipt requests
 * whose callbacks only log the outcome, time repeated card button creation, and compare allocating
 * objects against reusing pooled ones. It also builds seven-character referral codes from 35
 * random bits.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using GarbeRio.Extraordinaries.Server;
using GarbeRio.GameEngine;
using UnityEngine;

using Console = System.Console; // the game's GarbeRio.GameEngine.Console is not in the tree; the alias is unused
using Debug = UnityEngine.Debug;
using Random = System.Random;

public class TestPurchase : MonoBehaviour
{
    private static DelegateResult resultDelegate;
    private static Action<String> statusCallback;
    // Use this for initialization
    void Start ()
    {
        MessageCreator._LogIn(delegate(string X) { }, "storetest@store.example", "PASSWORD_PLACEHOLDER");;

    }

    public void CardShopPurchaseCard()
    {
        Debug.Log("Buy card");
        MessageCreator._PurchaseCard(PurchaseCardFinished, 61);
    }

    public static void TestCodePerformance()
    {
        Random random = new Random();
        Stopwatch stopwatch = Stopwatch.StartNew(); //creates and start the instance of Stopwatch
        // Generates one million codes between the start and stop of the stopwatch.
        for (int i = 0; i < 1000000; i++)
        {
            GenerateReferralCode(random);
        }

        stopwatch.Stop();
    }

    /// <summary>
    /// Holds 32 symbols, so any 5-bit value from 0 to 31 selects one.
    /// </summary>
    private static char[] REFERRAL_CODE_SYMBOLS = { '2', '3', '4', '5', '6', '7', '8', '9', 'A', 'B', 'C', 'D', 'E', 'F', 'G', 'H', 'J', 'K', 'L','M','N','P','Q','R','S','T','U','V','W','X','Y','Z' };
    public static string GenerateReferralCode(Random randomGen)
    {
        UInt64 randomNumber = GenerateLongRandom(randomGen);
        // 34359738368 is 2^35 = 32^7, so this keeps exactly the 35 low bits that the seven 5-bit
        // groups read.
        randomNumber %= 34359738368;
        UInt64 ANDMaskForPart = 0x1F;
        char[] newCode = new char[7];
        // Each pass masks the next 5 bits and shifts them down into 0 to 31. Example: 33 (binary
        // 100001) gives index 1, then 1, then five 0s, so the code is 3322222.
        for (int i = 0; i < 7; i++)
        {
            UInt64 randomPart = randomNumber & ANDMaskForPart;
            randomPart >>= i * 5;
            newCode[i] = REFERRAL_CODE_SYMBOLS[randomPart];
            ANDMaskForPart <<= 5;
        }

        return new string(newCode);
    }

    public static UInt64 GenerateLongRandom(Random random)
    {
        // Eight random bytes are read as one unsigned 64-bit number, so any 64-bit value can come
        // out.
        Byte[] b = new Byte[8];
        random.NextBytes(b);
        UInt64 code = BitConverter.ToUInt64(b, 0);
        return code;
    }

    private void PurchaseCardFinished(String error, int newInfluence)
    {
        if (error != null)
        {
            Debug.LogError(error);
            return;
        }
        Debug.Log("Card bought");
        Debug.Log(newInfluence + " influence left.");
        // A successful purchase that leaves more than 50 influence starts another purchase of the
        // same card, so purchases chain until an error comes back or the balance is 50 or less.
        if (newInfluence > 50)
        {
            CardShopPurchaseCard();
        }
    }

    private void OnGUI()
    {
        if (GUI.Button(new Rect(300, 530, 200, 50), "Set Referrer"))
        {
            MessageCreator._SetReferrer(Result, "JOTAINA");
        }
        if (GUI.Button(new Rect(300, 480, 200, 50), "Convert to elite"))
        {
            MessageCreator._ConvertToElite(Result, 46);
        }
        // callback logs the returned store error code and then each transaction id.
        if (GUI.Button(new Rect(300, 430, 200, 50), "Send receipt"))
            MessageCreator._PurchasedInfluenceProduct(callback, "this is a fake receipt", null);
        
        if (GUI.Button(new Rect(300, 380, 200, 50), "Test resources.load"))
        {
            Stopwatch stopwatch = new Stopwatch();
            stopwatch.Start();
            // Builds 200 card buttons from reference cards 3 and 31, unloading unused assets once
            // when i reaches 50, and logs the total time.
            for (int i = 0; i < 100; i++)
            {
                CardToPrefab.GetUIButtonInstance(CardManager.GetReferenceCard(3));
                CardToPrefab.GetUIButtonInstance(CardManager.GetReferenceCard(31));
                if (i == 50)
                {
                    Resources.UnloadUnusedAssets();
                }
            }
            stopwatch.Stop();
            TimeSpan TS = stopwatch.Elapsed;

            Debug.Log(TS.ToString());
        }
        if (GUI.Button(new Rect(300, 330, 200, 50), "Test allocate vs reuse"))
        {
            Stopwatch stopwatch = new Stopwatch();
            stopwatch.Start();
            // Both runs do the same list work, 10000 rounds of 100 objects, so the two logged
            // times compare allocation against pooling.
            AllocateSameObject();
            stopwatch.Stop();
            Debug.Log("Allocation: " + stopwatch.ElapsedMilliseconds + "ms");
            stopwatch.Reset();
            stopwatch.Start();
            ReusePoolOfObjects();
            stopwatch.Stop();
            Debug.Log("Reuse: " + stopwatch.ElapsedMilliseconds + "ms");
        }
    }

    void AllocateSameObject() {
        TestClass a = new TestClass();
 		// Each Clone runs the constructor and then CopyFrom, so this run creates 1,000,000 new
 		// objects; RemoveAt(0) shifts the remaining items every time.
 		for (int j = 0; j < 10000; j++)
        {
            List<TestClass> l = new List<TestClass>(100);
            for (int i = 0; i < 100; i++)
            {
                l.Add(a.Clone());
            }
            for (int i = 0; i < 100; i++)
            {
                l.RemoveAt(0);
            }
        }
    }

    /// <summary>
    /// In the first round the pool is empty and 100 objects are created; each round returns all 100
    /// to _free, so later rounds take them back from it instead of allocating.
    /// </summary>
    void ReusePoolOfObjects()
    {
        TestClass a = new TestClass();
		for (int j = 0; j < 10000; j++)
        {
            List<TestClass> l = new List<TestClass>(100);
            for (int i = 0; i < 100; i++)
            {
                l.Add(TestClass.GetPoolCopy(a));
            }
            for (int i = 0; i < 100; i++)
            {
                TestClass.ReturnToPool(l[0]);
                l.RemoveAt(0);
            }
        }
    }

    class TestClass
    {
        public int a;
        public bool b;
        public string c;
        public int d;
        public bool e;
        public string f;
        public int g;
        public bool h;
        public string i;
        public int j;
        public bool k;
        public string l;
        public int m;
        public bool n;
        public string o;
        public int p;
        public bool q;
        public string r;


        public TestClass()
        {
            a = 1;
            b = true;
            c = "abc";
            d = 1;
            e = true;
            f = "abc";
            g = 1;
            h = true;
            i = "abc";
            j = 1;
            k = true;
            l = "abc";
            m = 1;
            n = true;
            o = "abc";
            p = 1;
            q = true;
            r = "abc";
        }

        /// <summary>
        /// _used holds objects handed out and _free those waiting for reuse; both are static, so
        /// one pool is shared by every caller.
        /// </summary>
        static List<TestClass> _used = new List<TestClass>(40);
        static List<TestClass> _free = new List<TestClass>(40);

        public void CopyFrom(TestClass c)
        {
            a = c.a;
            b = c.b;
            this.c = c.c;
            d = c.d;
            e = c.e;
            f = c.f;
            g = c.g;
            h = c.h;
            i = c.i;
            j = c.j;
            k = c.k;
            l = c.l;
            m = c.m;
            n = c.n;
            o = c.o;
            p = c.p;
            q = c.q;
            r = c.r;
        }
        
        public TestClass Clone()
        {
            TestClass c = new TestClass();
            c.CopyFrom(this);
            return c;
        }

        /// <summary>
        /// Takes the first free object, or creates one when none is free, overwrites all its fields
        /// from c and records it as used.
        /// </summary>
        public static TestClass GetPoolCopy(TestClass c)
        {
            TestClass ret;
            if (_free.Count > 0)
            {
                ret = _free[0];
                _free.RemoveAt(0);
            }
            else
            {
                ret = new TestClass();
            }
            ret.CopyFrom(c);
            _used.Add(ret);
            return ret;
        }

        /// <summary>
        /// List.Remove searches _used linearly; the object is appended to the end of _free, while
        /// GetPoolCopy takes from the front.
        /// </summary>
        public static void ReturnToPool(TestClass c)
        {
            _used.Remove(c);
            _free.Add(c);
        }
    }

    void callback(string error, StoreError errorCode, List<string> transactionIds)
    {
        Debug.Log(errorCode.ToString());
        transactionIds.ForEach(X => Debug.Log(X));
    }

    /// <summary>
    /// Two Result overloads match callbacks with and without an extra int, which is ignored; both
    /// log the error or Success.
    /// </summary>
    void Result(string error, int whatever)
    {
        if (error != null)
        {
            Debug.LogError(error);
        }
        else
            Debug.Log("Success");
    }

    void Result(string error)
    {
        if (error != null)
        {
            Debug.LogError(error);
        }
        else
            Debug.Log("Success");
    }
}

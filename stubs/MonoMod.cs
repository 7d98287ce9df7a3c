// Stand-in for MonoMod's RuntimeDetour and Cil: hooks and IL hooks that do their real work through Harmony and Mono.Cecil.
using System.Linq.Expressions;
using System.Reflection;
using System.Reflection.Emit;
using HarmonyLib;
using MonoMod.Cil;
using Code = Mono.Cecil.Cil.Code;
using OpCode = Mono.Cecil.Cil.OpCode;

namespace MonoMod.RuntimeDetour
{
    /// <summary>Each call of the method runs the newest hook, whose orig runs the earlier hooks and at last the original.</summary>
    public class Hook : IDisposable
    {
        internal static readonly Harmony harmony = new("MonoMod");
        static readonly Dictionary<MethodBase, List<Hook>> chains = [];
        [ThreadStatic] static bool runOriginal;
        readonly MethodBase method;
        readonly Delegate target, orig;

        public Hook(MethodBase from, Delegate to)
        {
            method = from;
            target = to;
            // The hook's first parameter is read as its orig delegate type, so every hook here
            // must take orig; MonoMod's Hook also accepts a target without it.
            var invoke = to.Method.GetParameters()[0].ParameterType.GetMethod("Invoke");
            var parameters = invoke.GetParameters().Select(p => Expression.Parameter(p.ParameterType)).ToArray();
            Func<object[], object> call = args => Call(from, chains[from].IndexOf(this) - 1, args);
            Expression body = Expression.Invoke(Expression.Constant(call), Expression.NewArrayInit(typeof(object), parameters.Select(p => Expression.Convert(p, typeof(object)))));
            orig = Expression.Lambda(invoke.DeclaringType, invoke.ReturnType == typeof(void) ? body : Expression.Convert(body, invoke.ReturnType), parameters).Compile();
            if (!chains.TryGetValue(from, out var chain))
            {
                chains[from] = chain = [];
                harmony.Patch(from, new HarmonyMethod(typeof(Hook), from is MethodInfo { ReturnType: var r } && r != typeof(void) ? nameof(Prefix) : nameof(PrefixVoid)));
            }
            chain.Add(this);
        }

        public void Dispose() => chains[method].Remove(this);

        static object Call(MethodBase method, int index, object[] args)
        {
            if (index >= 0)
                return chains[method][index].target.DynamicInvoke([chains[method][index].orig, .. args]);
            runOriginal = true;
            return method.Invoke(args[0], args[1..]);
        }

        static bool Prefix(object __instance, object[] __args, MethodBase __originalMethod, ref object __result)
        {
            if (runOriginal || chains[__originalMethod].Count == 0)
                return !(runOriginal = false);
            __result = Call(__originalMethod, chains[__originalMethod].Count - 1, [__instance, .. __args]);
            return false;
        }

        static bool PrefixVoid(object __instance, object[] __args, MethodBase __originalMethod)
        {
            object result = null;
            return Prefix(__instance, __args, __originalMethod, ref result);
        }
    }

    public class ILHook : IDisposable
    {
        static readonly Dictionary<MethodBase, List<ILContext.Manipulator>> manipulators = [];
        readonly MethodBase method;
        readonly ILContext.Manipulator manipulator;

        public ILHook(MethodBase from, ILContext.Manipulator manipulator)
        {
            method = from;
            this.manipulator = manipulator;
            if (!manipulators.TryGetValue(from, out var list)) manipulators[from] = list = [];
            list.Add(manipulator);
            Repatch();
        }

        public void Dispose()
        {
            manipulators[method].Remove(manipulator);
            Repatch();
        }

        void Repatch()
        {
            Hook.harmony.Unpatch(method, HarmonyPatchType.Transpiler, Hook.harmony.Id);
            if (manipulators[method].Count > 0) Hook.harmony.Patch(method, transpiler: new HarmonyMethod(typeof(ILHook), nameof(Transpiler)));
        }

        static IEnumerable<CodeInstruction> Transpiler(IEnumerable<CodeInstruction> instructions, MethodBase original)
        {
            var il = new ILContext(instructions.ToList());
            manipulators[original].ForEach(manipulator => manipulator(il));
            return il.Instrs;
        }
    }
}

namespace MonoMod.Cil
{
    public enum MoveType { Before, AfterLabel, After }

    public class ILLabel
    {
        public Label Target;
    }

    /// <summary>A method's IL as Harmony reads it, branches targeting labels.</summary>
    public class ILContext(List<CodeInstruction> instrs)
    {
        public delegate void Manipulator(ILContext il);

        public readonly List<CodeInstruction> Instrs = instrs;
    }

    public class ILCursor(ILContext context)
    {
        static readonly Dictionary<short, System.Reflection.Emit.OpCode> opcodes = typeof(System.Reflection.Emit.OpCodes).GetFields().Select(f => (System.Reflection.Emit.OpCode)f.GetValue(null)).ToDictionary(o => o.Value);
        bool afterLabels;
        public int Index { get; set; }

        public bool TryGotoNext(MoveType moveType, params Func<CodeInstruction, bool>[] predicates)
        {
            for (int i = Index; i + predicates.Length <= context.Instrs.Count; i++)
                if (predicates.Select((match, k) => match(context.Instrs[i + k])).All(matched => matched))
                {
                    Index = moveType == MoveType.After ? i + predicates.Length : i;
                    afterLabels = moveType == MoveType.AfterLabel;
                    return true;
                }
            return false;
        }

        /// <summary>What is emitted next takes over the labels of the next instruction.</summary>
        public void MoveAfterLabels() => afterLabels = true;

        public void Emit(OpCode opcode) => Insert(new CodeInstruction(opcodes[opcode.Value]));
        public void Emit(OpCode opcode, int value) => Insert(new CodeInstruction(opcodes[opcode.Value], opcode.Code == Code.Ldarg ? (short)value : value));
        public void Emit(OpCode opcode, ILLabel label) => Insert(new CodeInstruction(opcodes[opcode.Value], label.Target));
        public void EmitDelegate<T>(T cb) where T : Delegate => Insert(CodeInstruction.CallClosure(cb));

        void Insert(CodeInstruction instr)
        {
            if (afterLabels && Index < context.Instrs.Count)
                instr.labels.AddRange(context.Instrs[Index].ExtractLabels());
            afterLabels = false;
            context.Instrs.Insert(Index++, instr);
        }
    }

    public static class ILPatternMatchingExt
    {
        public static bool MatchLdarg(this CodeInstruction instr, int value) => instr.IsLdarg(value);
        public static bool MatchLdfld(this CodeInstruction instr, FieldInfo value) => instr.LoadsField(value);
        public static bool MatchStfld<T>(this CodeInstruction instr, string name) => instr.StoresField(AccessTools.Field(typeof(T), name));

        public static bool MatchCallOrCallvirt(this CodeInstruction instr, out MethodBase value) =>
            (value = instr.opcode == OpCodes.Call || instr.opcode == OpCodes.Callvirt ? instr.operand as MethodBase : null) != null;

        public static bool MatchBneUn(this CodeInstruction instr, out ILLabel value) => MatchBranch(instr, OpCodes.Bne_Un, OpCodes.Bne_Un_S, out value);
        public static bool MatchBrfalse(this CodeInstruction instr, out ILLabel value) => MatchBranch(instr, OpCodes.Brfalse, OpCodes.Brfalse_S, out value);

        static bool MatchBranch(CodeInstruction instr, System.Reflection.Emit.OpCode opcode, System.Reflection.Emit.OpCode shortOpcode, out ILLabel value)
        {
            value = (instr.opcode == opcode || instr.opcode == shortOpcode) && instr.operand is Label label ? new ILLabel { Target = label } : null;
            return value != null;
        }
    }
}

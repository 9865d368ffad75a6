/*
 * Carries an error code and optional extra data for syntax errors. Message looks up the code's
 * text through ExprErr and appends the extra data, or the base message when there is no extra
 * data.
 */
using System;
using System.Text;

namespace Kingdee.BOS.SyveDor.Util {

///<summary>
///语法错异常
///</summary>
public class SyntaxErrorException:Exception {
    private long   _errCode;
    private Object _extErrData;

    public SyntaxErrorException(long errCode):base() {
        _errCode=errCode;
    }

    ///<summary>
    ///外部数据用于弥补ExprErr不足
    ///</summary>
    public SyntaxErrorException(long errCode,Object extErrData):base(""+extErrData) {
        _errCode=errCode;
        _extErrData=extErrData;
    }

    public long getErrorCode() {
        return _errCode;
    }

    ///<summary>
    ///外部数据用于弥补ExprErr不足
    ///</summary>
    public Object getExtData() {
        return _extErrData;
    }

    ///<summary>
    ///外部数据用于弥补ExprErr不足
    ///</summary>
    public void setExtData(Object errData) {
        _extErrData=errData;
    }

    /// <summary>
    /// Example: for code text "E" with extra data 5, Message is "E :5". With null extra data,
    /// base.Message is appended instead, and nothing is appended only when that text is empty.
    /// </summary>
    public override string Message {
        get {
        StringBuilder sb=new StringBuilder(ExprErr.getString(_errCode));
        String s;
        if(_extErrData!=null) {
            s=""+_extErrData;
        } else {
            s=base.Message;
        }
        if(s!="") {
            sb.Append(" :");
            sb.Append(s);
        }
        return sb.ToString();
        }
    }

    ///<summary>
    ///将异常对象转化成字符串
    ///</summary>
    public override String ToString() {
        return Message;
    }

    /// <summary>
    /// Declared with new, so it hides Object.Equals rather than overriding it. Only calls made
    /// through a SyntaxErrorException reference compare the error code and the extra data.
    /// </summary>
    public new bool Equals(Object obj) {
        if(obj is SyntaxErrorException) {
            SyntaxErrorException e=(SyntaxErrorException)obj;
            if(_errCode==e.getErrorCode()) {
                Object i1=e.getExtData();
                if(_extErrData==null) {
                    return i1==null;
                } else {
                    return _extErrData.Equals(e.getExtData());
                }
            }
        }
        return false;
    }
}

}
